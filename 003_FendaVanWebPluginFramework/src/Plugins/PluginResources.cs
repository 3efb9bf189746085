using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FendaVan.WebPluginFramework.Plugins
{
    /// <summary>
    /// A menu entry a plugin offers (element Menu of its descriptor); Name is its path in the menu tree.
    /// </summary>
    public class PluginMenuResource
    {
        internal PluginMenuResource(XElement e, Plugin plugin)
        {
            Identity = Plugin.Attr(e, "Identity");
            Name = Plugin.Attr(e, "Name");
            Url = Plugin.Attr(e, "Url") ?? string.Empty;
            Roles = Plugin.Split(Plugin.Attr(e, "Roles"));
            Features = Plugin.Split(Plugin.Attr(e, "Features"));
            IconUrl = Plugin.Attr(e, "Icon");
            DynamicProvider = Plugin.Attr(e, "DynamicProvider");
            ProviderArgument = Plugin.Attr(e, "ProviderArgument");
            IsPCMenu = Plugin.Attr(e, "Mobile") != "true";
            if (string.IsNullOrEmpty(Identity) || string.IsNullOrEmpty(Name))
                throw new WpfException("插件'{0}'的菜单缺少Identity或Name", plugin.Name);
        }

        public string Identity { get; private set; }
        public string Name { get; set; }
        public string Url { get; private set; }
        public IList<string> Roles { get; private set; }
        public IList<string> Features { get; private set; }
        public string IconUrl { get; private set; }
        public string DynamicProvider { get; private set; }
        public string ProviderArgument { get; private set; }
        public bool IsPCMenu { get; private set; }

        /// <summary>
        /// Whether a path below the application root ("/Tools/X.aspx?a=1") is this menu's Url ("~/Tools/X.aspx?a=1").
        /// </summary>
        public bool MatchRelativePath(string relativePath)
        {
            return Url.Length > 1 && string.Equals(Url.TrimStart('~'), relativePath, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class PluginFeatureResource
    {
        static readonly Regex OldName = new Regex(@"^\w+\.\d{4}$");

        public string Name { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether a feature has an old-style name, a plugin name and a four-digit number ("Sale.0071").
        /// </summary>
        public static bool MatchName(string feature)
        {
            return feature != null && OldName.IsMatch(feature);
        }
    }
}

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// A tile of the Hippo (mobile) app that a plugin offers (element HippoTile of its descriptor), keyed by Path.
    /// </summary>
    public class PluginHippoTile
    {
        internal PluginHippoTile(XElement e)
        {
            Path = Plugin.Attr(e, "Path");
            Title = Plugin.Attr(e, "Title");
            Type = Plugin.Attr(e, "Type");
            Icon = Plugin.Attr(e, "Icon");
            TargetSystem = Plugin.Attr(e, "TargetSystem");
            Features = Plugin.Split(Plugin.Attr(e, "Features"));
            Roles = Plugin.Split(Plugin.Attr(e, "Roles"));
        }

        public string Path { get; private set; }
        public string Title { get; private set; }
        public string Type { get; private set; }
        public string Icon { get; set; }
        public string IocnETag { get; set; }
        public string TargetSystem { get; private set; }
        public IList<string> Features { get; private set; }
        public IList<string> Roles { get; private set; }
    }
}
