/*
 * Builds flat lists of (path or title, URL) pairs for the menus of the current subsystem or of
 * another one. Local requests walk the in-process plugin menu tree under UrlMapper.RootMenu;
 * requests naming another subsystem go through RemoteBL to that system's BLExports endpoints, read
 * a JSON array from the Result entry of the parameter space and map each element's Title and Url.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Web;
using FendaVan.WebPluginFramework.Plugins;
using System.Web.Script.Serialization;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.BLExports;

namespace FendaVan.WebPluginFramework.License
{
    /// <summary>
    /// 系统菜单的工具类
    /// </summary>
    public static class MenuUtil
    {
        private static Func<string> mGetCurrentUserSubSystem;
        /// <summary>
        /// 注册获得当前登录用的登入进的子系统
        /// </summary>
        /// <param name="func"></param>
        public static void RegisterGetCurrentUserSubSystemFunc(Func<string> func)
        {
            mGetCurrentUserSubSystem = func;
            // Supplying a function also switches on splitting menus by subsystem; nothing in this
            // class switches it back off.
            EnableSplitMenuBySubSystem = true;
        }

        /// <summary>
        /// 获取子系统名称，子系统名称即用户存储于登录账户时同时存储的子系统内容（CurrentUserSubSystem）
        /// </summary>
        /// <returns>子系统名称</returns>
        internal static string GetSubSystemName()
        {
            // Throws NullReferenceException if called before any function has been registered.
            return mGetCurrentUserSubSystem.Invoke();
        }

        internal static bool EnableSplitMenuBySubSystem = false;
        #region 菜单相关

        /// <summary>
        /// 获取子系统的菜单列表
        /// </summary>
        /// <param name="sysName">系统名称</param>
        /// <returns></returns>
        public static IList<Tuple<string, string>> GetPluginMenu(WpfUser wpfUser, string sysName = "")
        {
            List<Tuple<string, string>> menus = new List<Tuple<string, string>>();
            // An empty name or the current subsystem's own name selects the local tree; any other
            // value is treated as a remote subsystem name.
            if (sysName == "" || sysName == Wpf.SubSystem)
            {
                var rootMenu = UrlMapper.RootMenu.Children;
                AddMenu(wpfUser, menus, rootMenu);
                return menus;
            }
            //子系统
            DomainSpace parms = new DomainSpace();
            RemoteBL.Call(string.Format("/{0}/Wpf/BLExports/GetSysMenu", sysName), parms);
            string json = (string)parms["Result"];
            var serializer = new JavaScriptSerializer();
            var result = serializer.Deserialize<MenuResult[]>(json);
            // Remote entries carry the item title as their first value, whereas local entries
            // carry the hyper path.
            menus.AddRange(result.Select(x => new Tuple<string, string>(x.Title, x.Url)));
            return menus;
        }

        /// <summary>
        /// 搜索URL
        /// </summary>
        /// <param name="text">需要搜索的Url内容</param>
        /// <param name="sysName">系统名称</param>
        /// <returns>搜索获得的Url列表，Item1是Hyper用逗号分隔的路径，Item2是Url</returns>
        public static IList<Tuple<string, string>> SearchMenu(WpfUser wpfUser, string text, string sysName = "")
        {
            List<Tuple<string, string>> menus = new List<Tuple<string, string>>();
            if (sysName == "" || sysName == Wpf.SubSystem)
            {
                // Visibility here is checked against BLContext.User, not the wpfUser argument.
                foreach (var item in UrlMapper.RootMenu.Search(text, BLContext.User))
                {
                    menus.Add(new Tuple<string, string>(HyperIDToHyperPath(item.HyperID), item.Url));
                }
                return menus;
            }

            DomainSpace parms = new DomainSpace();
            parms.Add("Name", text);
            RemoteBL.Call(string.Format("/{0}/Wpf/BLExports/SearchSysMenu", sysName), parms);
            string json = (string)parms["Result"];
            // An empty or missing result gives an empty list instead of reaching the deserializer.
            if (string.IsNullOrEmpty(json))
                return menus;
            var serializer = new JavaScriptSerializer();
            var result = serializer.Deserialize<MenuResult[]>(json);
            menus.AddRange(result.Select(x => new Tuple<string, string>(x.Title, x.Url)));
            return menus;
        }

        /// <summary>
        /// Walks the tree depth-first: a hidden item is skipped with its whole subtree, an item
        /// without a URL is treated as a folder and only its children are added, and an item with a
        /// URL is added without visiting its children. For example, folder A holding link B,
        /// followed by link C, yields (path of B, B's URL) then (path of C, C's URL).
        /// </summary>
        private static void AddMenu(WpfUser wpfUser, ICollection<Tuple<string, string>> menus, IEnumerable<PluginMenu> rootMenu)
        {
            foreach (var item in rootMenu)
            {
                if (!item.IsVisible(wpfUser))
                    continue;
                if (string.IsNullOrEmpty(item.Url))
                {
                    AddMenu(wpfUser, menus, item.Children);
                    continue;
                }

                menus.Add(new Tuple<string, string>(HyperIDToHyperPath(item.HyperID), item.Url));
            }
        }

        private static string HyperIDToHyperPath(string hyperID)
        {
            return UrlMapper.RootMenu.HyperIDToHyperPath(hyperID);
        }
        #endregion

    }
}
