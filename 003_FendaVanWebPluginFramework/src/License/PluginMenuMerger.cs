/*
 * Combines the menu trees that several plugins contribute into one tree, then orders and numbers
 * its nodes. MergeMenu first folds each plugin's top-level children into a synthetic root,
 * matching nodes by title. It then sorts every level using the order the plugins themselves gave.
 * Last, it gives each node a hierarchical ID built from its position. The steps must run in this
 * order because the IDs encode the final positions.
 */
using System;
using System.Collections.Generic;
using Forks.Utils.Collections;
using System.Linq;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License
{
	public static class PluginMenuMerger
	{
        /// <summary>
        /// Sorting and collecting source nodes match titles by ordinal, case-insensitive
        /// comparison, so "Report" and "report" count as the same menu.
        /// </summary>
        private static StringComparer Cmp { get { return StringComparer.OrdinalIgnoreCase; } }
        private static bool Compare(string x, string y)
        {
            return Cmp.Compare(x,y) == 0;
        }
		public static PluginMenu MergeMenu(IEnumerable<PluginMenu> rootMenus)
		{
			PluginMenu root = new PluginMenu(null, "Root", string.Empty, new string[0], false, new List<PluginMenu>());
			foreach (var pluginMenu in rootMenus)
				AddChild(root, pluginMenu.Children);

            Sort(root, rootMenus.ToList(), string.Empty);
            root.mHyperID = string.Empty;
			BuildUrl2FolderID(root);
			return root;
		}
        /// <summary>
        /// Orders root's children using pluginMenus, which holds the node matching root in each
        /// plugin. It then recurses into each child with that child's own matching source nodes;
        /// menuPath is used only in error messages. With fewer than two sources there is nothing to
        /// reconcile, so this level and all levels below it keep their merge order.
        /// </summary>
        private static void Sort(PluginMenu root, IList<PluginMenu> pluginMenus, string menuPath)
        {
            if (pluginMenus.Count <= 1)
                return;
            root.EDefinitizedSort(delegate(PluginMenu x, PluginMenu y)
            {
                int? value = null;
                int? xSortID = null, ySortID = null;

                // Each source that lists both titles votes with the difference of their positions:
                // positions 3 and 1 give 2, which puts x after y. All votes must share a sign; if
                // two plugins disagree, a WpfException is thrown.
                foreach (PluginMenu pluginMenu in pluginMenus)
                {
                    int? xIndex = null, yIndex = null;
                    for (int i = 0; i < pluginMenu.Children.Count; ++i)
                    {
                        if (xIndex == null && Compare(pluginMenu.Children[i].Title , x.Title))
                        {
                            xIndex = i;
                            xSortID = pluginMenu.Children[i].ID;
                        }

                        if (yIndex == null && Compare(pluginMenu.Children[i].Title, y.Title))
                        {
                            yIndex = i;
                            ySortID = pluginMenu.Children[i].ID;
                        }
                    }

                    int? range = xIndex - yIndex;
                    if (range != null)
                    {
                        if (value == null)
                        {
                            value = range;
                            continue;
                        }
                        if (Math.Sign(value.Value) != Math.Sign(range.Value))
                        {
                            throw new WpfException("菜单({0}/{1})与({0}/{2})顺序冲突", menuPath, x.Title, y.Title);
                        }
                    }
                }
                // When no source lists both titles, falls back to the nodes' ID values, using 50
                // for a missing one; each ID comes from the last source in which that title was
                // found.
                if (value == null || value == 0)
                    value = (xSortID ?? 50) - (ySortID ?? 50);
                return value.Value;
            });
            foreach (var child in root.Children)
                Sort(child, GetContainerNodes(pluginMenus, child), menuPath + "/" + child.Title);
        }
        /// <summary>
        /// Collects every child of the given source nodes whose title matches item's, giving item's
        /// counterpart in each plugin for the next level of sorting.
        /// </summary>
        private static List<PluginMenu> GetContainerNodes(IList<PluginMenu> pluginMenus, PluginMenu item)
        {
            List<PluginMenu> containerList = new List<PluginMenu>(pluginMenus.Count);
            foreach (PluginMenu pluginMenu in pluginMenus)
                foreach (PluginMenu child in pluginMenu.Children)
                {
                    if (Compare(item.Title, child.Title))
                    {
                        containerList.Add(child);
                    }
                }
            return containerList;
        }

        /// <summary>
        /// Appends the 1-based position as three digits: parent "002" and index 4 give "002005".
        /// </summary>
        private static string FormatHyperID(PluginMenu parent, int id)
        {
            return parent.HyperID + (id + 1).ToString("000");
        }
		/// <summary>
		/// Numbers the first two levels directly and gives each second-level node a folder number
		/// of (i + 1) * 1000 + (j + 1), for example 2003 for the third child of the second
		/// top-level menu. Deeper levels are numbered by the overload.
		/// </summary>
		private static void BuildUrl2FolderID(PluginMenu root)
		{
            for (int i = 0; i < root.Children.Count; ++i)
            {
                PluginMenu leaft = root.Children[i];
                leaft.mHyperID = FormatHyperID(root, i);
                for (int j = 0; j < leaft.Children.Count; ++j)
                {
                    leaft.Children[j].mHyperID = FormatHyperID(leaft, j);
                    BuildUrl2FolderID(leaft.Children[j], (i + 1) * 1000 + (j + 1));
                }
            }
		}

		private static void BuildUrl2FolderID(PluginMenu root, int folderID)
		{
            for (int i = 0; i < root.Children.Count; ++i)
            {
                PluginMenu m = root.Children[i];
                m.mHyperID = FormatHyperID(root, i);
                BuildUrl2FolderID(m, folderID);
            }
		}

		private static void AddChild(PluginMenu parent, IEnumerable<PluginMenu> pluginMenu)
		{
			foreach (var item in pluginMenu)
				AddMenu(parent, item);
		}
		private static void AddMenu(PluginMenu parent, PluginMenu pluginMenu)
		{
			PluginMenu menu = FindOrCreate(parent, pluginMenu);
			AddChild(menu, pluginMenu.Children);
		}
		/// <summary>
		/// Returns parent's merged child with menu's title, creating it if needed. An existing node
		/// can be replaced only by an Overlay menu without children, which overwrites Url, Roles,
		/// Features and IconUrl. Otherwise two nodes with the same title merge only when both have
		/// an empty Url; any other case throws.
		/// </summary>
		private static PluginMenu FindOrCreate(PluginMenu parent, PluginMenu menu)
		{
			PluginMenu newMenu;
			if (parent.TryGetChild(menu.Title, out newMenu))
			{
				if (menu.Overlay)
				{
                    if (menu.Children.Count != 0)
                        throw new WpfException("不允许覆盖子菜单({0})", menu.Title);

					newMenu.Url = menu.Url;
					newMenu.Roles = menu.Roles;
                    newMenu.Features = menu.Features;
                    newMenu.IconUrl = menu.IconUrl;
				}
				else
				{
					if (newMenu.Url.Length != 0 || menu.Url.Length != 0)
                        throw new WpfException("两个插件定义了同名的菜单('{0}')，具有不同的url({1};{2})", menu.Title, newMenu.Url, menu.Url);
				}
				return newMenu;
			}
			// The new node copies the title, url, roles, overlay flag, features, icon and
			// identity, but not the children; AddMenu adds those afterwards through FindOrCreate,
			// so they are merged as well.
			return parent.EAdd(new PluginMenu(menu.Title, menu.Url, menu.Roles, menu.Overlay) { Features = menu.Features,IconUrl=menu.IconUrl,MenuIdentity=menu.MenuIdentity});
		}
	}
}
