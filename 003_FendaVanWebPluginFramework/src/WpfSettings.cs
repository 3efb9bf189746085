using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// The platform settings, read from config/WpfSettings.xml:
    /// &lt;WpfSettings ApplicationName="" ConnectionString="" ViewStateFolder="" ReportDbConnectionString=""&gt;
    /// with one &lt;RoleSchema Name="" DisplayName=""/&gt; per user kind, among them "default".
    /// ViewStateFolder is relative to the config folder; a report database is used when its connection string is given.
    /// </summary>
    public class WpfSettings
    {
        public const string FileName = "WpfSettings.xml";
        internal string mConnectionString;

        public static WpfSettings Parse(string configFolder)
        {
            var root = XDocument.Load(Path.Combine(configFolder, FileName)).Root;
            var settings = new WpfSettings
            {
                ConfigFolder = configFolder,
                ApplicationName = Plugin.Attr(root, "ApplicationName") ?? string.Empty,
                mConnectionString = Plugin.Attr(root, "ConnectionString"),
                ViewStateFolder = Path.Combine(configFolder, Plugin.Attr(root, "ViewStateFolder") ?? "ViewState"),
                ReportDbConnectionString = Plugin.Attr(root, "ReportDbConnectionString"),
                RoleSchemas = new RoleSchemaCollection(root.Elements("RoleSchema")
                    .Select(e => new RoleSchema(Plugin.Attr(e, "Name"), Plugin.Attr(e, "DisplayName"))))
            };
            if (!settings.RoleSchemas.Contains(RoleSchema.DefaultName))
                throw new WpfException("{0}中没有定义用户类型'{1}'", FileName, RoleSchema.DefaultName);
            return settings;
        }

        public string ConfigFolder { get; private set; }
        public string ApplicationName { get; private set; }
        public string ConnectionString { get { return mConnectionString; } }
        public string ViewStateFolder { get; private set; }
        public string ReportDbConnectionString { get; private set; }
        public bool ReportDbEnabled { get { return !string.IsNullOrEmpty(ReportDbConnectionString); } }
        public RoleSchemaCollection RoleSchemas { get; private set; }
    }

    /// <summary>
    /// A kind of user. The default kind holds every right it is given; any other kind holds only the
    /// functions ("Plugin.Group.Function") granted to it, which the plugins' function groups name.
    /// </summary>
    public class RoleSchema
    {
        public const string DefaultName = "default";

        public RoleSchema(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName ?? name;
            Functions = new HashSet<string>();
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public ICollection<string> Functions { get; private set; }

        /// <summary>
        /// The bits of a role group that this kind of user may hold.
        /// </summary>
        public long Filter(Plugin plugin, string roleGroup, long bitMask)
        {
            if (Name == DefaultName) return bitMask;
            var group = plugin.GetExtraInfo().Security.FirstOrDefault(g => g.Name == roleGroup);
            if (group == null) return 0;
            return group.Functions.Where(f => Functions.Contains(plugin.Name + "." + roleGroup + "." + f.Name))
                .Aggregate(0L, (bits, f) => bits | f.BitMask) & bitMask;
        }
    }

    public class RoleSchemaCollection : IEnumerable<RoleSchema>
    {
        readonly List<RoleSchema> mItems;

        public RoleSchemaCollection(IEnumerable<RoleSchema> items)
        {
            mItems = items.ToList();
        }

        /// <summary>
        /// The schema of that name, null when there is none.
        /// </summary>
        public RoleSchema this[string name]
        {
            get { return mItems.FirstOrDefault(s => s.Name == name); }
        }

        public int Count { get { return mItems.Count; } }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public IEnumerator<RoleSchema> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
