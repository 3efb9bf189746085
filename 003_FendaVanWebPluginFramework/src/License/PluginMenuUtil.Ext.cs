/*
 * Supplies the root plugin menu used for license-filtered navigation. RootMenu returns an empty
 * root while the license is expired. When menus are split by subsystem, it returns a per-subsystem
 * menu built from an IoC-registered DesignMenuRoot; otherwise it falls back to a root built once
 * from DesignMenu plus any registered PluginMenuExtender items. Setting DesignMenu, or a
 * PluginManager refresh, clears the cached root so the next read rebuilds it. The static
 * constructor also points PluginMenu.GetLicenseEnabled at FeatureUtil.FeaturesEnabled.
 */
using Forks.EnterpriseServices.Ioc;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License {
    internal static class UrlMapper {
        static PluginMenu mRootMenu;
        public static PluginMenu RootMenu {
            get {
                // 账套过期后，不同的账套里面需要重新加载菜单
                if (LicenseMan.FolderControl.Expired) {
                    // 账套过期后，之前累计的菜单授权记录需要清空
                    return PluginMenu.CreateRoot(new List<PluginMenu>());
                } else {
                    // 根据子系统名称，取得对应子系统的目录树（该子系统名称使用当前是否配置系统目录进行拼接）
                    if (MenuUtil.EnableSplitMenuBySubSystem) {
                        // 按照子系统（菜单只包含子系统内容）
                        var subSystemName = MenuUtil.GetSubSystemName();
                        if (!string.IsNullOrEmpty(subSystemName)) {
                            // 取得已经添加进去的子系统菜单
                            var subSysMenu = GetSubSystemRootMenu(subSystemName);
                            // A null result, meaning no IoC menu for that name, is still stored in
                            // the dictionary, so that subsystem always falls through to the shared
                            // root.
                            if (subSysMenu != null) {
                                return subSysMenu;
                            }
                        }
                    }
                    // Built lazily; Update rechecks under a lock.
                    if (mRootMenu == null) {
                        Update();
                    }
                    return mRootMenu;
                }
            }
        }

        static ConcurrentDictionary<string, object> mGetSubSystemMenuLocker = new ConcurrentDictionary<string, object>();
        static ConcurrentDictionary<string, PluginMenu> mSubSystemMenuDic = new ConcurrentDictionary<string, PluginMenu>();
        /// <summary>
        /// 根据子系统名称，取得并添加到该子系统的根菜单
        /// </summary>
        /// <param name="subSystemName"></param>
        private static PluginMenu GetSubSystemRootMenu(string subSystemName) {
            // One lock object per subsystem name means each subsystem's menu is built once.
            // GetOrAdd keeps only the first object created for a name.
            var temp = mGetSubSystemMenuLocker.GetOrAdd(subSystemName, new object());
            lock (temp) {
                return mSubSystemMenuDic.GetOrAdd(subSystemName, DoGetSubSystemMenuRoot);
            }
        }

        private static PluginMenu DoGetSubSystemMenuRoot(string subSystem) {
            // 构建菜联
            var name = subSystem + "Menu";
            // Looks up an IoC entry named after the subsystem with a "Menu" suffix, for example
            // "SaleMenu" for "Sale".
            var menu = IocFactory.Create<DesignMenuRoot>(name);
            if (menu == null) {
                return null;
            }
            var rootMenu = DesingnMenuMan.CreatePluginMenuRoot(menu);
            rootMenu = PluginMenuMerger.MergeMenu(new List<PluginMenu>() { rootMenu });
            return rootMenu;
        }

        private static void Update() {
            lock (typeof(UrlMapper)) {
                // Rechecks inside the lock so concurrent first readers build the root only once.
                if (mRootMenu != null) {
                    return;
                }
                SetRootMenu(); ;
            }
        }

        static DesignMenuRoot mDesinMenu;

        internal static DesignMenuRoot DesignMenu {
            get {
                return mDesinMenu;
            }
            set {
                mDesinMenu = value;
                // Forces the next RootMenu read to rebuild from the new design menu.
                mRootMenu = null;
            }
        }

        static void SetRootMenu() {
            var menu = DesingnMenuMan.CreatePluginMenuRoot(DesignMenu);
            // Each registered extender may alter the menu before the merge.
            var extenders = IocFactory.Create<ArrayList>("PluginMenuExtender");
            if (extenders != null) {
                foreach (WebPluginFramework.Menus.PluginMenuExtender item in extenders) {
                    item.Extend(menu);
                }
            }
            mRootMenu = PluginMenuMerger.MergeMenu(new List<PluginMenu>() { menu });
        }

        /// <summary>
        /// 合并菜单到授权的菜单中
        /// </summary>
        /// <param name="rootMenu"></param>
        internal static void SetRootMenu(PluginMenu rootMenu) {
            mRootMenu = rootMenu;
        }

        /// <summary>
        /// 清除授权的菜单中的合并菜单
        /// </summary>
        private static void Reset() {
            mRootMenu = null;
        }

        static UrlMapper() {
            PluginManager.Refreshed += (sender, e) => Reset();
            PluginMenu.GetLicenseEnabled = FeatureUtil.FeaturesEnabled;
        }
    }
}
