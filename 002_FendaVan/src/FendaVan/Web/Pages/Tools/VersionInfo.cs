/*
 * Renders a diagnostic page, registered as a plugin under the help menu, that reports how the
 * running system is set up so mismatches between client and server can be traced. InitForm first
 * registers a CSS block and a jQuery startup script. It then stacks the sections vertically: a
 * summary with database status, module versions, loaded assembly versions, licensed features,
 * licensed devices and the menu tree. Each section builder reads shared static state
 * (PluginManager.Current, License.LicenseMan.FolderControl, License.UrlMapper.DesignMenu) and
 * returns a control or raw HTML. The database health markup in the summary relies on the CSS
 * classes and element ids that the registered style and script expect.
 */
namespace FendaVan.Web.Pages.Tools {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using FendaVan.WebControls2;
    using FendaVan.WebPluginFramework;
    using FendaVan.WebPluginFramework.Pages;
    using Forks.Utils;
    using FendaVan.WebPluginFramework.Controls;
    using License = FendaVan.WebPluginFramework.License;
    using Plugins = FendaVan.WebPluginFramework.Plugins;
    using DomainObjects2 = Forks.EnterpriseServices.DomainObjects2;

    /// <summary>
    /// 版本信息页面，用于排查端与服务端不兼容的问题
    /// </summary>
    [Plugin(
     Identity = "1BF32236-0A18-4C01-9C72-925DE5F7F590",
     MenuPath = "帮助中心/版本信息",
     Icon = "Color_newsflash.ICO",
     Features = "QUASALIA/User",
     Ordinal = 0,
     RelyOn = "WebFramework",
     CanForceRefresh = true)]

    sealed class VersionInfo : ServerPage {
        public VersionInfo() {
            // View state is turned off because the page only renders generated output, and nothing
            // in it reads state back on postback.
            EnableViewState = false;
        }
        protected override void InitForm(HtmlForm form) {
            // Registration comes before the sections are built. The style defines the score-* dot
            // classes and the script targets the dbhealth ids, and both appear in the markup that
            // GetDbHealth produces inside CreateSummary.
            RegisterCssClasses();
            RegisterToggleDbStatusDetails();

 	        var res = form.Controls;

            // Sections are added in display order, and the literal br controls only add spacing
            // after the first three tables.
            var layout = new VLayoutPanel();
            layout.Add(new PageTitle("版本信息"));
            layout.Add(CreateSummary());
            layout.Add(new System.Web.UI.LiteralControl("<br>"));
            layout.Add(CreatePluginVersions());
            layout.Add(new System.Web.UI.LiteralControl("<br>"));
            layout.Add(CreateDllVersionInfo());
            layout.Add(new System.Web.UI.LiteralControl("<br>"));
            layout.Add(CreateFeaturesInfo());
            layout.Add(CreateDevicesInfo());
            layout.Add(CreateMenuInfo());

            res.Add(layout);
        }

        void RegisterToggleDbStatusDetails() {
            // The script hides the health details block on load and toggles it when the health
            // line is clicked. If GetDbHealth returned an empty string, neither id exists and the
            // selectors match nothing. The final true makes ClientScript wrap the text in script
            // tags.
            ClientScript.RegisterStartupScript(GetType(), "toggle-db-status", @"
jQuery('#dbhealth-details').hide();
jQuery('#dbhealth').click(function() {
  jQuery('#dbhealth-details').toggle();
});
", true);
        }

        void RegisterCssClasses() {
            const string CssTemplate = @"<style>
.score-red, .score-green, .score-yellow {
  width: 22px;
  height: 22px;
  display: inline-block;
  border-radius: 11px; 
  -webkit-border-radius: 11px;
  -moz-border-radius: 11px;
  behavior: url(PIE.htc);
}

.score-red {
  background-color: lightred;
}

.score-green {
  background-color: limegreen;
}

.score-yellow {
  background-color: greenyellow;
}

#dbhealth {
  cursor: default;
}
</style>";
            // The PIE.htc placeholder in the behavior url is replaced with the web-resource URL of
            // that file, looked up in the assembly that defines this page type, so the behavior
            // file can be served from the embedded resource.
            string css = CssTemplate.Replace("PIE.htc", TSWebResource.GetUrl("FendaVan.WebPluginFramework.Pages.Tools.PIE.htc", System.Reflection.Assembly.GetAssembly(GetType())));

            // addScriptTags is false because the template already carries its own style tags.
            ClientScript.RegisterClientScriptBlock(GetType(), "css", css, false);
        }

        private Control CreateDevicesInfo() {
            // The table is 2 columns by 1 row. Add takes column start and end, then row start and
            // end, so (1, 2, 0, 1) places the value to the right of the label in row 0.
            var layout = new TableLayoutPanel(2, 1);
            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("<b>设备授权</b>"), 
                new TableLayoutOption(System.Web.UI.WebControls.HorizontalAlign.Left, System.Web.UI.WebControls.VerticalAlign.Top));


            var folder = License.LicenseMan.FolderControl;
            // When the license has no device control, a single message replaces the list.
            // Otherwise the enabled devices are joined with br tags, and an empty list yields the
            // "no authorization" text.
            if (folder.NoDeviceControl) {
                layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl("没有设备限制"));
                return layout;
            }

            layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl(folder.EnableDevices.Count > 0 ? string.Join("<br>", folder.EnableDevices.ToArray()) : "无任何授权"));
            return layout;
        }

        private static Control CreateFeaturesInfo() {
            var layout = new TableLayoutPanel(2, 1);
            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("<b>授权功能</b>"),
                new TableLayoutOption(System.Web.UI.WebControls.HorizontalAlign.Left, System.Web.UI.WebControls.VerticalAlign.Top));
            var folder = License.LicenseMan.FolderControl;
            // NoFolderControl means there is no feature restriction, so the table of feature names
            // is skipped.
            if (folder.NoFolderControl) {
                layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl("没有功能限制"));
                return layout;
            }
            layout.Add(1, 2, 0, 1, CreateFeaturesInfo(folder.EnableFeatureNames));
            return layout;
        }
        /// <summary>
        /// Builds the line-drawing prefix for a menu entry: one vertical bar per level above the
        /// first, then a branch mark. Null counts as 0, and any depth below 1 gives an empty
        /// prefix. Example: depth 3 gives two bars and then the branch, "││├".
        /// </summary>
        static string GetTreePrefix(int? depth) {
            depth = depth ?? 0;
            if (depth < 1)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < depth - 1; i++)
                sb.Append("│");

            sb.Append("├");
            return sb.ToString();
        }
        private static Control CreateMenuInfo() {
            var menus = new StringBuilder();
            // Top-level children start at depth 1, so each gets a single branch mark. The table
            // wrapper is inserted at index 0 only after recursion has written every line.
            foreach (var item in License.UrlMapper.DesignMenu.Childs) {
                AddFormatMenu(item, 1, menus);
            }
            menus.Insert(0, "<table><tr><td><h2>菜单</h2></td></tr><tr><td align='left'><p>");
            menus.Append("</p></td></tr></table>");

            return new LiteralControl(menus.ToString());
        }
        /// <summary>
        /// Appends one line per menu entry and recurses into its children with depth + 1. An entry
        /// with an Identity must have a resource in GlobalMenuResources, otherwise it and its whole
        /// subtree are left out. If that resource's features are not enabled, the entry is still
        /// shown, followed by the red "not authorized" marker. Entries without an Identity are
        /// always printed. Example: depth 2, name Orders, identity A1 gives
        /// "│├Orders[A1]&lt;br&gt;".
        /// </summary>
        static void AddFormatMenu(License.DesignMenu menu, int depth, StringBuilder builder) {
            bool authorized = true;
            if (!string.IsNullOrEmpty(menu.Identity)) {
                Dictionary<string, Plugins.PluginMenuResource> resources = PluginManager.Current.GlobalMenuResources;
                Plugins.PluginMenuResource resource = resources.ContainsKey(menu.Identity) ? resources[menu.Identity] : null;
                if (resource == null) return;

                if (!FeatureUtil.FeaturesEnabled(resource.Features))
                {
                    authorized = false;
                }
            }

            builder.Append(GetTreePrefix(depth));
            builder.Append(menu.Name);
            if (!string.IsNullOrEmpty(menu.Identity)) {
                builder.Append("[");
                builder.Append(menu.Identity);
                builder.Append("]");
                if (!authorized) {
                    builder.Append("<red>没有授权</red>");
                }
            }
            builder.Append("<br>");

            foreach (var c in menu.Childs) {
                AddFormatMenu(c, depth + 1, builder);
            }
        }



        /// <summary>
        /// Builds a bordered 2-column table with a header row plus one row per feature, so n names
        /// need n + 1 rows. The display name comes from the global feature resources and falls back
        /// to the raw feature name when none is registered.
        /// </summary>
        private static TableLayoutPanel CreateFeaturesInfo(IList<string> featureNames) {
            int n = featureNames.Count;
            var layout = new TableLayoutPanel(2, n + 1, TableLayoutFlags.Border);
            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("功能"));
            layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl("显示名称"));
            int r = 1;
            foreach (var item in featureNames) {
                string displayName = item;
                if (PluginManager.Current.GlobalFetureResources.ContainsKey(item))
                    displayName = PluginManager.Current.GlobalFetureResources[item].Name;

                layout.Add(0, 1, r, r + 1, new System.Web.UI.LiteralControl(item));
                layout.Add(1, 2, r, r + 1, new System.Web.UI.LiteralControl(displayName));
                r++;
            }
            return layout;
        }

        /// <summary>
        /// 枚举系统中的应用模块
        /// </summary>
        static Control CreatePluginVersions() {
            // The row count is one header row plus one row per regular plugin and one per content
            // plugin; for example, 3 plugins and 2 content plugins give 6 rows.
            int n = 1 + PluginManager.Current.Plugins.Count + PluginManager.Current.ContentPlugins.Count();
            var layout = new TableLayoutPanel(3, n, TableLayoutFlags.Border);
            var option = new TableLayoutOption(System.Web.UI.WebControls.HorizontalAlign.Center, System.Web.UI.WebControls.VerticalAlign.Middle);
            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("<b>模块</b>"), option);
            layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl("<b>名称</b>"), option);
            layout.Add(2, 3, 0, 1, new System.Web.UI.LiteralControl("<b>版本</b>"), option);

            // r is shared by reference across both DumpPlugins calls, so content plugins continue
            // on the rows after the regular ones instead of overwriting them. In the example
            // above, regular plugins fill rows 1 to 3 and content plugins rows 4 and 5.
            int r = 1;
            DumpPlugins(layout, ref r, PluginManager.Current.Plugins, String.Empty);
            DumpPlugins(layout, ref r, PluginManager.Current.ContentPlugins, "(内容)");
            return layout;
        }


        /// <summary>
        /// Writes one row per plugin starting at r and leaves r pointing at the next free row. The
        /// suffix is appended to the display name to mark which group a row came from.
        /// </summary>
        private static void DumpPlugins(TableLayoutPanel result, ref int r, IEnumerable<Plugin> plugins, string surfix) {
            foreach (var plugin in plugins) {
                result.Add(0, 1, r, r + 1, new System.Web.UI.LiteralControl(plugin.Name));
                result.Add(1, 2, r, r + 1, new System.Web.UI.LiteralControl(plugin.DisplayName + surfix));
                result.Add(2, 3, r, r + 1, new System.Web.UI.LiteralControl(plugin.AppVersion));

                r++;
            }
        }
        static string BoolToString(bool v) {
            return v ? "启用": "未启用";
        }
        Control CreateSummary() {
            // Labels go in column 0 and values in column 1. Rows 0 to 8 are always filled, and row
            // 10 is filled only when running as the main subsystem.
            var layout = new TableLayoutPanel(2, 11);

            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("系统:"));
            layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl(Wpf.Settings.ApplicationName));
            layout.Add(0, 1, 1, 2, new System.Web.UI.LiteralControl("ViewState目录:"));
            layout.Add(1, 2, 1, 2, new System.Web.UI.LiteralControl(Wpf.Settings.ViewStateFolder));
            layout.Add(0, 1, 2, 3, new System.Web.UI.LiteralControl("加密锁:"));
            // Installed reports whether the named plugin is present, and BoolToString shows that
            // as enabled or not enabled.
            layout.Add(1, 2, 2, 3, new System.Web.UI.LiteralControl(BoolToString(PluginManager.Current.Installed("DogAuth"))));
            layout.Add(0, 1, 3, 4, new System.Web.UI.LiteralControl("Mac认证:"));
            layout.Add(1, 2, 3, 4, new System.Web.UI.LiteralControl(BoolToString(PluginManager.Current.Installed("MacAuth"))));
            layout.Add(0, 1, 4, 5, new System.Web.UI.LiteralControl("占用内存:"));
            // Environment.WorkingSet is the process's physical memory in bytes, formatted for
            // display by Converter.ToVolumnString.
            layout.Add(1, 2, 4, 5, new System.Web.UI.LiteralControl(Converter.ToVolumnString(Environment.WorkingSet)));
            layout.Add(0, 1, 5, 6, new System.Web.UI.LiteralControl("查询缓存"));
            layout.Add(1, 2, 5, 6, new System.Web.UI.LiteralControl(BoolToString(DomainObjects2.Dmo.CacheEnabled)));

            layout.Add(0, 1, 6, 7, new System.Web.UI.LiteralControl("数据库:"));
            // GetDbInfo opens a database session and runs a diagnosis, so building the summary
            // queries the database on every request.
            layout.Add(1, 2, 6, 7, new System.Web.UI.LiteralControl(GetDbInfo()));
            layout.Add(0, 1, 7, 8, new System.Web.UI.LiteralControl("授权截止日期:"));
            layout.Add(1, 2, 7, 8, new System.Web.UI.LiteralControl(License.LicenseMan.FolderControl.ExpireDate.ToLongDateString()));
            layout.Add(0, 1, 8, 9, new System.Web.UI.LiteralControl("客服编号:"));
            layout.Add(1, 2, 8, 9, new System.Web.UI.LiteralControl(FendaVan.WebPluginFramework.FeatureUtil.CustomerServiceID.ToString()));

            if (Wpf.SubSystem == "MainSystem") {
                layout.Add(0, 1, 10, 11, new System.Web.UI.LiteralControl("站点信息:"));
                layout.Add(1, 2, 10, 11, new System.Web.UI.LiteralControl(License.LicenseMan.FolderControl.SiteNumberInfo));
            }

            return layout;
        }

        static string DateToString(DateTime? date) {
            if (!date.HasValue)
                return string.Empty;

            return date.Value.ToLongDateString();
        }

        string GetDbInfo() {
            // The version text and the health markup are separated by a line break; the health
            // part may be empty.
            return GetDbVersion() + "<br>" + GetDbHealth();
        }

        static string GetDbHealth() {
            try {
                // The diagnosis runs against Wpf.ConnectionString. Any exception while diagnosing
                // or building the markup is caught and yields an empty string, so a failing check
                // leaves only the version text instead of breaking the page.
                var result = new Forks.EnterpriseServices.DBMaintains.DbDiag(Wpf.ConnectionString).Diag();
                var sb = new StringBuilder();
                sb.Append("<div>");
                sb.Append("<div id=dbhealth>");
                sb.Append("健康状况: ");
                sb.Append("<span class=score-");
                // The overall score's enum name, lowercased, becomes the class suffix. A dot is
                // therefore coloured only when that name matches one of the score-red, score-green
                // or score-yellow classes registered in RegisterCssClasses.
                sb.Append(result.Overall.ToString().ToLowerInvariant());
                sb.Append("></span>");
                sb.Append("</div>");
                sb.Append("<div id=dbhealth-details>");
                ScoreToHtml(sb, "CPU", result.Cpu);
                ScoreToHtml(sb, "内存", result.Memory);
                ScoreToHtml(sb, "硬盘", result.Io);
                ScoreToHtml(sb, "网络", result.Network);
                sb.Append("</div>");
                sb.Append("</div>");
                return sb.ToString();
            } catch {
                return string.Empty;
            }

        }

        /// <summary>
        /// Appends a space, the label, a colon and an empty span whose class is score- plus the
        /// lowercased score name; a score named Green under label CPU gives " CPU: &lt;span
        /// class=score-green&gt;&lt;/span&gt;".
        /// </summary>
        static void ScoreToHtml(StringBuilder sb, string label, Forks.EnterpriseServices.DBMaintains.DbDiag.Score score) {
            sb.Append(' ');
            sb.Append(label);
            
            sb.Append(": ");
            sb.Append("<span class=score-");
            sb.Append(score.ToString().ToLowerInvariant());
            sb.Append("></span>");
        }

        string GetDbVersion() {
            using (var session = DomainObjects2.Dmo.NewSession()) {
                // SELECT @@VERSION returns the SQL Server version banner, and the using block
                // disposes the session afterwards.
                var dbVersion = session.ExecuteSqlScalar("SELECT @@VERSION").ToString();
                return Server.HtmlEncode(dbVersion).Replace("Copyright", "<br>Copyright");
            }
        }
        /// <summary>
        /// Holds the name, file version and assembly version of one assembly, for the assembly
        /// table.
        /// </summary>
        struct DllVersion {
            public readonly string Filename;

            public readonly string FileVersion;

            public readonly string AssemblyVersion;
            DllVersion(Assembly asm) {
                Filename = asm.GetName().Name;
                AssemblyVersion = asm.GetName().Version.ToString();
                // FileVersion comes from AssemblyFileVersionAttribute and is "-" when the assembly
                // has none.
                FileVersion = GetFileVersion(asm);
            }

            static string GetFileVersion(Assembly asm) {
                var att = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute));
                return att == null ? "-" : att.Version;
            }

            /// <summary>
            /// Lists the assemblies already loaded into the current AppDomain rather than reading
            /// the disk, sorted by name with a case-insensitive ordinal comparison.
            /// </summary>
            public static IList<DllVersion> ScanBinFolder() {
                var result = AppDomain.CurrentDomain.GetAssemblies().Select(asm => new DllVersion(asm)).ToList();
                result.Sort((a, b) => StringComparer.OrdinalIgnoreCase.Compare(a.Filename, b.Filename));
                return result;
            }
        }

        static Control CreateDllVersionInfo() {
            var dlls = DllVersion.ScanBinFolder();
            // One header row plus one row per loaded assembly.
            int n = 1 + dlls.Count;
            var layout = new TableLayoutPanel(3, n, TableLayoutFlags.Border);
            var option = new TableLayoutOption(System.Web.UI.WebControls.HorizontalAlign.Center, System.Web.UI.WebControls.VerticalAlign.Middle);
            layout.Add(0, 1, 0, 1, new System.Web.UI.LiteralControl("<b>Assembly</b>"), option);
            layout.Add(1, 2, 0, 1, new System.Web.UI.LiteralControl("<b>文件版本</b>"), option);
            layout.Add(2, 3, 0, 1, new System.Web.UI.LiteralControl("<b>Assembly版本</b>"), option);

            int r = 1;

            foreach (var item in dlls) {
                layout.Add(0, 1, r, r + 1, new System.Web.UI.LiteralControl(item.Filename));
                layout.Add(1, 2, r, r + 1, new System.Web.UI.LiteralControl(item.FileVersion));
                layout.Add(2, 3, r, r + 1, new System.Web.UI.LiteralControl(item.AssemblyVersion));

                r++;
            }
            return layout;
        }

    }

}
