/*
 * Models a design-time menu tree in which child names are unique under each parent. The tree is
 * built from plugin menu resources whose slash-separated names give the path to each item. Folder
 * nodes have no Identity, while resource leaves carry one. AddFromMenuResource walks or creates
 * the folders along the path, places the leaf, and rejects any path clash. The root can be written
 * to and read from XAML through DFXamlUtil, with Childs as the content property.
 */
using System.Collections.ObjectModel;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License
{
    public class DesignMenuCollection : KeyedCollection<string, DesignMenu>
    {
        /// <summary>
        /// Name is the key, so adding a second child with the same name under one parent throws.
        /// </summary>
        protected override string GetKeyForItem(DesignMenu item)
        {
            return item.Name;
        }
    }

    /// <summary>
    /// 设计期的菜单树
    /// </summary>
    [ContentProperty("Childs")]
    public class DesignMenuRoot : IDesignMenu
    {
        DesignMenuCollection mChilds = new DesignMenuCollection();

        public DesignMenu Find(string identity)
        {
            return FindDesignMenu(this, identity);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node with a matching Identity, or
        /// null when none matches.
        /// </summary>
        private static DesignMenu FindDesignMenu(IDesignMenu parent, string identity)
        {
            foreach (var i in parent.Childs)
            {
                if (i.Identity == identity) return i;
                var r = FindDesignMenu(i, identity);
                if (r != null) return r;
            }
            return null;

        }

        public void AddFromMenuResource(PluginMenuResource menuResource)
        {
            // Empty segments are dropped. "Sales/Orders/Header" becomes
            // ["Sales","Orders","Header"], giving a leaf named "Header" under the folders
            // Sales/Orders, and "/Sales//Header" becomes ["Sales","Header"].
            var split = menuResource.Name.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            DesignMenu item = new DesignMenu() { Name = split[split.Length - 1], Identity = menuResource.Identity };
            var current = FindOrCreateMenu(this, split, 0);
            // A clash with an existing folder is reported as an attempt to overwrite a submenu. A
            // clash with an existing resource leaf names both resource identities and the shared
            // path.
            if (current.Childs.Contains(item.Name))
            {
                var found = current.Childs[item.Name];
                if (string.IsNullOrEmpty(found.Identity))
                {
                    throw new System.Exception(string.Format("不允许覆盖子菜单({0})", menuResource.Name));
                }

                var old = PluginManager.Current.GlobalMenuResources[found.Identity];
                throw new System.Exception(string.Format("菜单资源{0}和{1}定义了相同的路径{2}", old.Identity, menuResource.Identity,
                    menuResource.Name));
            }
            current.Childs.Add(item);
        }

        #region function
        private IDesignMenu FindOrCreateMenu(IDesignMenu parent, string[] names, int start)
        {
            // Recursion stops at the next-to-last segment. For ["Sales","Orders","Header"] it
            // descends into Sales and then Orders, and returns Orders as the parent for "Header".
            if (start == names.Length - 1) return parent;
            var name = names[start];
            DesignMenu child = null;

            // Only folder nodes (those without an Identity) can be walked through; a resource leaf
            // never becomes a parent.
            foreach (DesignMenu i in parent.Childs)
            {
                if (!string.IsNullOrEmpty(i.Identity))
                {
                    continue;
                }
                if (i.Name == name) child = i;
            }
            if (child == null)
            {
                child = new DesignMenu() { Name = name };
                // If a resource leaf already holds this name, no folder can be created in its
                // place, so the path is rejected.
                if (parent.Childs.Contains(child.Name))
                {
                    throw new System.Exception(string.Format("多次添加相同的菜单:{0}", string.Join("/", names)));
                }
                parent.Childs.Add(child);
            }
            return FindOrCreateMenu(child, names, start + 1);
        }
        #endregion

        public DesignMenuCollection Childs
        {
            get { return mChilds; }
        }
        public string ToXaml()
        {
            return DFXamlUtil.WriteXaml(this);

        }
        public static DesignMenuRoot Load(string xaml)
        {
            // Returns null when the XAML's root object is not a DesignMenuRoot.
            return DFXamlUtil.Load(xaml) as DesignMenuRoot;

        }
    }
    /// <summary>
    /// 设计期的菜单树节点
    /// </summary>
    [ContentProperty("Childs")]

    public class DesignMenu : IDesignMenu
    {
        public DesignMenu()
        {
        }
        public DesignMenu(string name)
        {
            this.Name = name;
        }
        public DesignMenu(string name, string identity)
        {
            this.Name = name;
            this.Identity = identity;
        }

        #region IDesignMenu 成员

        string mName;
        public string Name { get => mName; set => mName = value; }

        string mIdentity;
        public string Identity { get => mIdentity; set => mIdentity = value; }

        public string GetPluginName()
        {
            if (string.IsNullOrEmpty(Identity))
                throw new System.Exception(string.Format("{0}不是资源菜单不能得到菜单所在的模块", Name));
            // The plugin name is the text before the first dot, so "sales.header" gives "sales".
            return Identity.Substring(0, Identity.IndexOf('.'));
        }

        DesignMenuCollection mChilds = new DesignMenuCollection();
        public DesignMenuCollection Childs
        {
            get { return mChilds; }
        }
        #endregion
    }
}
