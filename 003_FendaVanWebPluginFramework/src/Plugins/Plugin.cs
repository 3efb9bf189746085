/*
 * Turns one descriptor element into a Plugin. Attributes give the name, version, dependencies,
 * profile types and plugin class name. Assembly children become file paths under the bin folder,
 * tagged with kind flags. FunctionGroup, Menu, Feature and HippoTile children become security and
 * resource lists. The plugin class and profile types are resolved only on first use, so a wrong
 * type name fails then rather than while loading. PluginManager builds each Plugin and merges
 * their resources; installation and role checks read them through the by-kind lookups and
 * ParseRole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FendaVan.WebPluginFramework._Extra;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// One plugin, read from its descriptor file in config/plugins (see PluginManager).
    /// </summary>
    public class Plugin
    {
        /// <summary>
        /// File path and kind flags for each Assembly element, kept in descriptor order.
        /// </summary>
        readonly List<KeyValuePair<string, AssemblyFileTypes>> mAssemblyFiles = new List<KeyValuePair<string, AssemblyFileTypes>>();
        /// <summary>
        /// Filled with the descriptor's function groups by the constructor; its LicensedSecurity
        /// starts null.
        /// </summary>
        readonly PluginExtraInfo mExtraInfo = new PluginExtraInfo();
        readonly string mPluginClassName;
        IPluginClass mPluginClass;

        internal Plugin(XElement e, string binFolder)
        {
            Name = Attr(e, "Name");
            // Name is the only attribute that must be present; the others fall back to defaults or
            // null.
            PCheck(!string.IsNullOrEmpty(Name), "插件描述缺少Name");
            DisplayName = Attr(e, "DisplayName") ?? Name;
            // A missing Version becomes an empty string, and PluginPatch compares that against the
            // installed version.
            AppVersion = Attr(e, "Version") ?? "";
            // Only the exact text "true" marks a content plugin; "True" or "1" do not.
            IsContent = Attr(e, "Content") == "true";
            RelyOn = Split(Attr(e, "RelyOn"));
            mPluginClassName = Attr(e, "PluginClass");
            Profiles = new PluginProfiles(Attr(e, "UserProfile"), Attr(e, "UnitProfile"));
            // Types is a comma list of enum names ORed together, e.g. "BO, BL" gives 4 | 8 = 12.
            // An unknown name makes Enum.Parse throw, no Types gives None, and a missing File
            // makes Path.Combine throw.
            foreach (var a in e.Elements("Assembly"))
                mAssemblyFiles.Add(new KeyValuePair<string, AssemblyFileTypes>(Path.Combine(binFolder, Attr(a, "File")),
                    Split(Attr(a, "Types")).Aggregate(AssemblyFileTypes.None, (t, s) => t | (AssemblyFileTypes)Enum.Parse(typeof(AssemblyFileTypes), s))));
            foreach (var g in e.Elements("FunctionGroup"))
            {
                var group = new FunctionGroup { Name = Attr(g, "Name"), Features = Split(Attr(g, "Features")), RoleSchemas = Split(Attr(g, "RoleSchemas")) };
                // BitMask must be present and a decimal long; a missing or malformed one throws.
                foreach (var f in g.Elements("Function"))
                    group.Functions.Add(new Function { Name = Attr(f, "Name"), BitMask = long.Parse(Attr(f, "BitMask")), Features = Split(Attr(f, "Features")), RoleSchemas = Split(Attr(f, "RoleSchemas")) });
                mExtraInfo.Security.Add(group);
            }
            // Each Menu element is parsed with this plugin as its owner.
            MenuResources = e.Elements("Menu").Select(m => new PluginMenuResource(m, this)).ToList();
            FeatureResources = e.Elements("Feature").Select(f => new PluginFeatureResource { Name = Attr(f, "Name"), DisplayName = Attr(f, "DisplayName") }).ToList();
            HippoTiles = e.Elements("HippoTile").Select(t => new PluginHippoTile(t)).ToList();
        }

        /// <summary>
        /// Returns null for an absent attribute, which is what the ?? defaults above rely on.
        /// </summary>
        internal static string Attr(XElement e, string name)
        {
            var a = e.Attribute(name);
            return a == null ? null : a.Value;
        }

        internal static IList<string> Split(string list)
        {
            // Null gives an empty list. Empty pieces are dropped before trimming, so "A, B," gives
            // [A, B] while "A, ,B" keeps an empty middle item.
            return (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        static void PCheck(bool condition, string message)
        {
            if (!condition) throw new WpfException(message);
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string AppVersion { get; private set; }
        public PluginProfiles Profiles { get; private set; }
        internal bool IsContent { get; private set; }
        internal IList<string> RelyOn { get; private set; }
        internal IList<PluginMenuResource> MenuResources { get; private set; }
        internal IList<PluginFeatureResource> FeatureResources { get; private set; }
        internal IList<PluginHippoTile> HippoTiles { get; private set; }

        public IPluginClass PluginClass
        {
            get
            {
                // Type.GetType is called with throwOnError true, so a class name that cannot be
                // found throws on first access; the instance is then kept for later calls.
                if (mPluginClass == null)
                {
                    PCheck(!string.IsNullOrEmpty(mPluginClassName), "插件'" + Name + "'没有定义PluginClass");
                    mPluginClass = (IPluginClass)Activator.CreateInstance(Type.GetType(mPluginClassName, true));
                }
                return mPluginClass;
            }
        }

        public PluginExtraInfo GetExtraInfo()
        {
            return mExtraInfo;
        }

        internal IEnumerable<string> GetAssemblyFilesByType(AssemblyFileTypes type)
        {
            // Matches files whose kinds share any bit with the asked kind: asking for Assembly
            // (0x3FF) matches every file with a kind, and asking for BO matches Dmo files.
            return mAssemblyFiles.Where(p => (p.Value & type) != 0).Select(p => p.Key);
        }

        public IEnumerable<Assembly> GetAssembliesByType(AssemblyFileTypes type)
        {
            // Lazy: assemblies are loaded only as the sequence is enumerated, and again on each
            // enumeration.
            return GetAssemblyFilesByType(type).Select(f => Assembly.Load(AssemblyName.GetAssemblyName(f)));
        }

        /// <summary>
        /// Splits a role "Plugin.Group.Function" into the installed plugin, the function group and the function.
        /// </summary>
        public static void ParseRole(string role, out Plugin plugin, out string group, out string function)
        {
            // Exactly three dot-separated parts are required, e.g. "System.系统维护.用户管理" gives plugin
            // System, group 系统维护, function 用户管理. A null role becomes empty and fails the count.
            // The plugin lookup includes content plugins.
            var parts = (role ?? "").Split('.');
            PCheck(parts.Length == 3, "错误的角色:" + role);
            plugin = PluginManager.Current.FindByName(parts[0]);
            PCheck(plugin != null, "角色'" + role + "'的插件没有安装");
            group = parts[1];
            function = parts[2];
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class PluginProfiles
    {
        /// <summary>
        /// A profile stays null when its attribute is absent; a given type name is kept unresolved
        /// until Type is read.
        /// </summary>
        internal PluginProfiles(string user, string unit)
        {
            User = user == null ? null : new PluginProfile(user);
            Unit = unit == null ? null : new PluginProfile(unit);
        }

        public PluginProfile User { get; private set; }
        public PluginProfile Unit { get; private set; }
    }

    public class PluginProfile
    {
        readonly string mTypeName;
        Type mType;

        internal PluginProfile(string typeName)
        {
            mTypeName = typeName;
        }

        public Type Type
        {
            // Resolved once on first read; a name that is not found throws then.
            get { return mType ?? (mType = Type.GetType(mTypeName, true)); }
        }
    }
}

namespace FendaVan.WebPluginFramework._Extra
{
    /// <summary>
    /// The security of a plugin: its function groups, and those the licence leaves (set by LicenseMan).
    /// </summary>
    public class PluginExtraInfo
    {
        public PluginExtraInfo()
        {
            Security = new List<FunctionGroup>();
        }

        public IList<FunctionGroup> Security { get; private set; }
        /// <summary>
        /// Null until set; only Security is filled from the descriptor.
        /// </summary>
        public IList<FunctionGroup> LicensedSecurity { get; set; }
    }
}

namespace FendaVan.WebPluginFramework
{
    public interface IPluginClass
    {
        void OnInit();
    }

    /// <summary>Names the menu entry of a page class; the plugin descriptors (PluginMenuResource) carry the same data.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        public string Identity { get; set; }
        public string MenuPath { get; set; }
        public string Icon { get; set; }
        public string Features { get; set; }
        public int Ordinal { get; set; }
        public string RelyOn { get; set; }
        public bool CanForceRefresh { get; set; }
    }
}

namespace FendaVan.WebPluginFramework.Plugins
{
    /// <summary>
    /// What a plugin's assembly holds; a descriptor lists them by name. The spellings the code uses for one kind are one value.
    /// </summary>
    [Flags]
    public enum AssemblyFileTypes
    {
        None = 0,
        Main = 1,
        CLR = 2,
        Dmo = 4,
        /// <summary>
        /// Aliases share a value, so BO and Dmo are one flag, as are BL and BusinessLogic, and Web
        /// and WPFServerPageClass.
        /// </summary>
        BO = Dmo,
        BL = 8,
        BusinessLogic = BL,
        JsonRpc = 0x10,
        Algorithms = 0x20,
        DFXamlClass = 0x40,
        WPFServerPageClass = 0x80,
        Web = WPFServerPageClass,
        AdjustableModule = 0x100,
        ClientCodes = 0x200,
        /// <summary>
        /// Assembly is the OR of every kind from Main (1) to ClientCodes (0x200).
        /// </summary>
        Assembly = 0x3FF,
        Assemblies = Assembly,
        DLL = Assembly,
        Dll = Assembly
    }

    public class FunctionGroup
    {
        /// <summary>
        /// The lists start empty, but the Plugin constructor replaces Features and RoleSchemas
        /// through their setters.
        /// </summary>
        public FunctionGroup()
        {
            Functions = new List<Function>();
            Features = new List<string>();
            RoleSchemas = new List<string>();
        }

        public string Name { get; set; }
        public IList<string> Features { get; set; }
        public IList<Function> Functions { get; private set; }
        public IList<string> RoleSchemas { get; set; }
    }

    public class Function
    {
        public string Name { get; set; }
        public long BitMask { get; set; }
        public IList<string> Features { get; set; }
        public IList<string> RoleSchemas { get; set; }
    }
}
