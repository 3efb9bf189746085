/*
 * Loads every descriptor file of a folder into Plugin objects, in ordinal file-name order, and
 * checks them as a set. Exactly one non-content plugin may be relied on by no other, and menu,
 * feature and tile keys must be unique across all plugins. The result is a static instance that
 * Current returns; each Init replaces it and then raises Refreshed. Dependency order drives
 * installation and the by-kind assembly lookups, and the role helpers resolve
 * "Plugin.Group.Function" names against the plugins' function groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// The installed plugins: one descriptor file (*.xml, root element Plugin) each in config/plugins.
    /// A descriptor names its assemblies (files in the application's bin folder) with their kinds,
    /// its function groups, menus, features and Hippo tiles; see Plugin.
    /// </summary>
    public class PluginManager
    {
        static PluginManager mCurrent;
        readonly List<Plugin> mAll;

        PluginManager(IEnumerable<Plugin> plugins)
        {
            // mAll keeps content plugins; Plugins leaves them out.
            mAll = plugins.ToList();
            Plugins = mAll.Where(p => !p.IsContent).ToList();
            // Dependencies declared by content plugins count too, so a plugin relied on only by a
            // content plugin is not a head.
            var relied = new HashSet<string>(mAll.SelectMany(p => p.RelyOn));
            var heads = Plugins.Where(p => !relied.Contains(p.Name)).ToList();
            // E.g. A relies on B and B on nothing: B is relied on, so A is the only head. Two
            // unrelated top plugins give two heads, and a cycle through every plugin gives none.
            if (heads.Count != 1)
                throw new WpfException("插件目录中应该有且只有一个顶层插件，现有:{0}", string.Join(",", heads.Select(p => p.Name)));
            HeadPlugin = heads[0];
            // PC and mobile menus go into separate dictionaries, so one identity may appear once
            // in each.
            GlobalMenuResources = ToDictionary(mAll.SelectMany(p => p.MenuResources).Where(m => m.IsPCMenu), m => m.Identity);
            GlobalMobileMenuResources = ToDictionary(mAll.SelectMany(p => p.MenuResources).Where(m => !m.IsPCMenu), m => m.Identity);
            GlobalFetureResources = ToDictionary(mAll.SelectMany(p => p.FeatureResources), f => f.Name);
            GlobalHippoTiles = ToDictionary(mAll.SelectMany(p => p.HippoTiles), t => t.Path);
        }

        static Dictionary<string, T> ToDictionary<T>(IEnumerable<T> items, Func<T, string> key)
        {
            var result = new Dictionary<string, T>();
            foreach (var item in items)
            {
                // Duplicate keys throw instead of overwriting, and a null key makes ContainsKey
                // throw.
                if (result.ContainsKey(key(item)))
                    throw new WpfException("插件资源'{0}'重复定义", key(item));
                result.Add(key(item), item);
            }
            return result;
        }

        public static PluginManager Current
        {
            get
            {
                if (mCurrent == null) throw new WpfException("PluginManager.Init() first");
                return mCurrent;
            }
        }

        public static event EventHandler Refreshed;

        public static void Init(string folder)
        {
            // Assembly file names from the descriptors are joined to this folder: the domain's
            // private bin path when it has one, otherwise its base folder.
            var bin = AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;
            // A descriptor that fails to load or parse throws inside the constructor, before
            // mCurrent is assigned, so the previous instance stays in place.
            mCurrent = new PluginManager(Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new Plugin(XDocument.Load(f).Root, bin)));
            // The handler is copied first, so a handler removed between the check and the call is
            // not an issue.
            var refreshed = Refreshed;
            if (refreshed != null) refreshed(null, EventArgs.Empty);
        }

        public IList<Plugin> Plugins { get; private set; }
        /// <summary>
        /// Recomputed from mAll on each read.
        /// </summary>
        public IEnumerable<Plugin> ContentPlugins { get { return mAll.Where(p => p.IsContent); } }
        public Plugin HeadPlugin { get; private set; }
        public string SystemName { get { return HeadPlugin.Name; } }
        public Dictionary<string, PluginMenuResource> GlobalMenuResources { get; private set; }
        public Dictionary<string, PluginMenuResource> GlobalMobileMenuResources { get; private set; }
        public Dictionary<string, PluginFeatureResource> GlobalFetureResources { get; private set; }
        public Dictionary<string, PluginHippoTile> GlobalHippoTiles { get; private set; }

        public Plugin FindByName(string name)
        {
            // Searches content plugins too; the match is exact and case-sensitive.
            return mAll.FirstOrDefault(p => p.Name == name);
        }

        public bool Installed(string name)
        {
            return FindByName(name) != null;
        }

        /// <summary>
        /// The plugins, each after those it relies on.
        /// </summary>
        public List<Plugin> SortByDependency()
        {
            // visiting is never cleared, so reaching a plugin that is still unfinished means a
            // cycle. For example, if A relies on B and B relies on C, the result is C, B, A.
            var result = new List<Plugin>();
            var visiting = new HashSet<Plugin>();
            foreach (var p in Plugins) Visit(p, result, visiting);
            return result;
        }

        void Visit(Plugin p, List<Plugin> result, HashSet<Plugin> visiting)
        {
            if (result.Contains(p)) return;
            if (!visiting.Add(p)) throw new WpfException("插件'{0}'的依赖关系有循环", p.Name);
            foreach (var name in p.RelyOn)
            {
                var dependency = FindByName(name);
                if (dependency == null) throw new WpfException("插件'{0}'依赖的插件'{1}'没有安装", p.Name, name);
                // Content dependencies must exist but are neither visited nor added, so the list
                // holds only non-content plugins.
                if (!dependency.IsContent) Visit(dependency, result, visiting);
            }
            result.Add(p);
        }

        public IEnumerable<Assembly> GetAssembliesByType(AssemblyFileTypes type)
        {
            // Distinct drops an assembly that several plugins list, keeping its first place in
            // dependency order.
            return SortByDependency().SelectMany(p => p.GetAssembliesByType(type)).Distinct();
        }

        public IEnumerable<string> GetAssemblyFilesByType(AssemblyFileTypes type)
        {
            return SortByDependency().SelectMany(p => p.GetAssemblyFilesByType(type)).Distinct();
        }

        public Plugin GetPluginByAssembly(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            // Matches on file name without extension, ignoring case; the first plugin in load
            // order that lists the file wins.
            var plugin = mAll.FirstOrDefault(p => p.GetAssemblyFilesByType(AssemblyFileTypes.Assembly)
                .Any(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)));
            if (plugin == null) throw new WpfException("程序集'{0}'不属于任何插件", name);
            return plugin;
        }

        /// <summary>
        /// The function a role "Plugin.Group.Function" names.
        /// </summary>
        public Function ResolveRole(string role)
        {
            Plugin plugin;
            string group, function;
            Plugin.ParseRole(role, out plugin, out group, out function);
            // The function name must match exactly; an unknown plugin or group has already thrown
            // inside ParseRole or FindGroup.
            var result = FindGroup(plugin, group).Functions.FirstOrDefault(f => f.Name == function);
            if (result == null) throw new WpfException("角色'{0}'没有定义", role);
            return result;
        }

        public void CheckRoleGroup(Plugin plugin, string roleGroup)
        {
            // Only checks: it throws when the plugin defines no such group.
            FindGroup(plugin, roleGroup);
        }

        static FunctionGroup FindGroup(Plugin plugin, string group)
        {
            var result = plugin.GetExtraInfo().Security.FirstOrDefault(g => g.Name == group);
            if (result == null) throw new WpfException("插件'{0}'没有定义权限组'{1}'", plugin.Name, group);
            return result;
        }
    }
}
