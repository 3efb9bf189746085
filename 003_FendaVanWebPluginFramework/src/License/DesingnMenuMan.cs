/*
 * Turns a design-time menu tree into the runtime PluginMenu tree, pruning nodes as it goes. Each
 * resource node is looked up in PluginManager.Current.GlobalMenuResources and checked against its
 * features. A missing resource becomes a wrong-resource marker if its plugin is installed, and
 * disappears otherwise. A folder is kept only if at least one descendant survives. Icon paths are
 * mapped through HttpContext.Current, so building the tree needs an active HTTP request.
 */
using System.Collections.Generic;
using System.Web;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.Ioc;
using Forks.Utils;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License
{
    public static class DesingnMenuMan
    {
        /// <summary>
        /// 创建菜单树
        /// </summary>
        /// <param name="designMenulRoot"></param>
        /// <returns></returns>
        public static PluginMenu CreatePluginMenuRoot(DesignMenuRoot designMenulRoot)
        {
            var menus = new List<PluginMenu>();
            foreach (var child in designMenulRoot.Childs)
            {
                // Top-level nodes that are pruned to null are left out of the root.
                var menu = CreatePluginMenu(child);
                if (menu == null) continue;
                menus.Add(menu);
            }

            var result = PluginMenu.CreateRoot(menus);
            return result;
        }

        public static PluginMenu CreatePluginMenu(DesignMenu menu)
        {
            // Short-cuts a folder with no children, before any resource lookup or recursion.
            if (menu.Childs.Count == 0 && string.IsNullOrEmpty(menu.Identity))
            {
                //空目录，不显示
                return null;
            }

            //创建
            var pluginMenu = new PluginMenu(menu.Name, string.Empty, CollectionUtil.GetNullList<string>(), false);
            if (!string.IsNullOrEmpty(menu.Identity))
            {
                pluginMenu.MenuIdentity = menu.Identity;

                //读取相应的资源
                if (!PluginManager.Current.GlobalMenuResources.ContainsKey(menu.Identity))
                {
                    //找不到对应的资源
                    //1.如果这个菜单单做了设计但是没有相应的资源；例如sales.header,表示可以用到菜单。后来想想用不到就没有了
                    //2.模块没有安装：且sale.header也没有安装，则不显示。如果模块安装了sales,而资源文件中还是让sales.header不显示
                    //3.资源和设计都改了，但是没有设计sales.header,则显示错误菜单，提示管理员改资源文件或者进来重新设计
                    if (PluginManager.Current.Installed(menu.GetPluginName()))
                    {
                        return new WrongResourceMenu(menu.Identity);
                    }

                    return null;
                }
                PluginMenuResource res = PluginManager.Current.GlobalMenuResources[menu.Identity];
                // A resource whose features are disabled is dropped together with its whole design
                // subtree.
                if (!FeatureUtil.FeaturesEnabled(res.Features)) { return null; }

                if (!string.IsNullOrEmpty(res.DynamicProvider))
                {
                    // A dynamic resource returns at once, so any design children placed under it
                    // are not added.
                    return new DynamicPluginMenu(null, menu.Name, string.Empty, res.Roles, PluginMenuResourceParser.AsDynamic(res.DynamicProvider, res.ProviderArgument)) { Features = res.Features };
                }
                else
                {
                    pluginMenu.Url = res.Url;
                    pluginMenu.Roles = res.Roles;
                    pluginMenu.Features = res.Features;
                    pluginMenu.IconUrl = res.IconUrl;
                    if (string.IsNullOrEmpty(pluginMenu.IconUrl))
                    {
                        // The default icon is named after the identity: "sales.header" gives
                        // "~/Images/MenuIcons/sales.header.png".
                        pluginMenu.IconUrl = "~/Images/MenuIcons/" + menu.Identity + ".png";
                    }
                    // Both an explicit and a default icon are checked on disk at their mapped
                    // path, and either falls back to DefaultMenu.png when the file is missing.
                    if (!Forks.Utils.IO.FS.FileExists(HttpContext.Current.Server.MapPath(pluginMenu.IconUrl)))
                    {
                        pluginMenu.IconUrl = "~/Images/MenuIcons/DefaultMenu.png";
                    }
                }
            }
            // Children are built recursively for resource nodes as well as folders. Afterwards a
            // folder whose children were all pruned is dropped, while a resource node is kept even
            // with no children.
            foreach (var i in menu.Childs)
            {
                var j = CreatePluginMenu(i);
                if (j == null) continue;
                pluginMenu.Children.Add(j);
            }
            //这个目录断了
            if (pluginMenu.Children.Count == 0 && string.IsNullOrEmpty(menu.Identity)) return null;
            return pluginMenu;
        }
    }
}
