using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Principal;

namespace FendaVan.WebPluginFramework.Plugins
{
    /// <summary>
    /// A node of the menu tree; the node is the list of its children. HyperID is the node's place
    /// in the merged tree, three digits per level ("001002" is the second child of the first).
    /// </summary>
    public class PluginMenu : Collection<PluginMenu>
    {
        internal string mHyperID;

        /// <summary>
        /// Decides whether the features a menu needs are licensed; null lets every menu through.
        /// </summary>
        public static Func<IList<string>, bool> GetLicenseEnabled;

        public PluginMenu(string title, string url, IList<string> roles, bool overlay)
            : this(null, title, url, roles, overlay, new List<PluginMenu>())
        {
        }

        public PluginMenu(int? id, string title, string url, IList<string> roles, bool overlay, IList<PluginMenu> children)
            : base(children)
        {
            ID = id;
            Title = title;
            Url = url;
            Roles = roles;
            Overlay = overlay;
        }

        public static PluginMenu CreateRoot(IList<PluginMenu> menus)
        {
            return new PluginMenu(null, "Root", string.Empty, new string[0], false, menus) { mHyperID = string.Empty };
        }

        public int? ID { get; private set; }
        public string Title { get; private set; }
        public string Url { get; set; }
        public IList<string> Roles { get; set; }
        public IList<string> Features { get; set; }
        public string IconUrl { get; set; }
        public string MenuIdentity { get; set; }
        public bool Overlay { get; private set; }
        public string HyperID { get { return mHyperID; } }
        public IList<PluginMenu> Children { get { return this; } }

        public bool TryGetChild(string title, out PluginMenu child)
        {
            child = this.FirstOrDefault(c => string.Equals(c.Title, title, StringComparison.OrdinalIgnoreCase));
            return child != null;
        }

        /// <summary>
        /// A menu shows when its features are licensed and the user holds one of its roles (any user when it has none);
        /// a folder shows only when one of its children shows.
        /// </summary>
        public bool IsVisible(IPrincipal user)
        {
            if (GetLicenseEnabled != null && !GetLicenseEnabled(Features)) return false;
            if (Roles != null && Roles.Count > 0 && (user == null || !Roles.Any(user.IsInRole))) return false;
            return !string.IsNullOrEmpty(Url) || Count == 0 || this.Any(c => c.IsVisible(user));
        }

        /// <summary>
        /// The visible menus with a Url below this one whose title contains the text.
        /// </summary>
        public IEnumerable<PluginMenu> Search(string text, IPrincipal user)
        {
            foreach (var child in this.Where(c => c.IsVisible(user)))
            {
                if (!string.IsNullOrEmpty(child.Url) && child.Title.IndexOf(text ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                    yield return child;
                foreach (var found in child.Search(text, user))
                    yield return found;
            }
        }

        public PluginMenu GetByHyperID(string hyperID)
        {
            var menu = this;
            for (int i = 0; i < hyperID.Length; i += 3)
            {
                int index = int.Parse(hyperID.Substring(i, 3)) - 1;
                if (index < 0 || index >= menu.Count) throw new WpfException("菜单'{0}'不存在", hyperID);
                menu = menu[index];
            }
            return menu;
        }

        /// <summary>
        /// The titles from the top of the tree down to the menu a HyperID names, joined by commas.
        /// </summary>
        public string HyperIDToHyperPath(string hyperID)
        {
            var titles = new List<string>();
            var menu = this;
            for (int i = 0; i + 3 <= hyperID.Length; i += 3)
            {
                menu = menu.GetByHyperID(hyperID.Substring(i, 3));
                titles.Add(menu.Title);
            }
            return string.Join(",", titles);
        }
    }

    /// <summary>
    /// A menu whose children a provider makes (IDynamicMenu).
    /// </summary>
    public class DynamicPluginMenu : PluginMenu
    {
        public DynamicPluginMenu(int? id, string title, string url, IList<string> roles, IDynamicMenu provider)
            : base(id, title, url, roles, false, provider.GetSubMenus().ToList())
        {
        }
    }

    /// <summary>
    /// Stands where the licensed menu names a resource that its installed plugin does not define.
    /// </summary>
    public class WrongResourceMenu : PluginMenu
    {
        public WrongResourceMenu(string identity)
            : base(identity, string.Empty, new string[0], false)
        {
            MenuIdentity = identity;
        }
    }

    public interface IDynamicMenu
    {
        IList<PluginMenu> GetSubMenus();
    }

    public static class PluginMenuResourceParser
    {
        /// <summary>
        /// The provider a menu resource names (an IDynamicMenu type), made with its argument when its constructor takes one.
        /// </summary>
        public static IDynamicMenu AsDynamic(string provider, string argument)
        {
            var type = Type.GetType(provider, true);
            return (IDynamicMenu)(type.GetConstructor(new[] { typeof(string) }) != null
                ? Activator.CreateInstance(type, argument) : Activator.CreateInstance(type));
        }
    }
}
