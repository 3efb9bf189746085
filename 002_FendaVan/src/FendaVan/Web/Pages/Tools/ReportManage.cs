/*
 * Edits per-domain overrides of the XML print templates found under the configuration folder. The
 * left column holds a filterable, read-only grid of templates, and the right column holds a text
 * editor. Choosing a grid row stores that ReportRec in ViewState and loads its text; the save and
 * revert buttons then act on that stored row across later postbacks. Saved text is
 * schema-validated and written to a .chg file beside the template, leaving the template file
 * itself untouched. GetLastPrintTemplateFile and ReportRec.Read both prefer that .chg file when it
 * exists, and revert deletes it.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.XDQueries;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Schema;
using FendaVan.WebControls2;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;
using Forks.Utils;
using Forks.Utils.IO;
namespace FendaVan.Web.Pages.Tools
{
    public class ReportManage : ServerPage
    {
        private System.Web.UI.WebControls.TextBox txtFileEditor;
        public System.Web.UI.WebControls.TextBox QueryTextBox;
        private DFEditGrid mGrid;

        /// <summary>
        /// 获取配置文件
        /// </summary>
        public static string GetLastPrintTemplateFile(string standardFile)
        {
            // With user domain "east", "Order.xml" maps to "Order.east.chg"; with an empty domain
            // it maps to "Order.chg". This is the same naming as ReportRec.ChangedFilename, so
            // files saved on this page are the ones found here.
            string changedFile = Path.ChangeExtension(standardFile, "chg");
            //chg文件为用户全局打印设置文件，根据域获得template对应的chg文件
            if (!string.IsNullOrEmpty(BLContext.User.Domain))
            {
                changedFile = Path.ChangeExtension(standardFile, BLContext.User.Domain + ".chg");
            }
            if (FS.FileExists(changedFile))
            {
                return changedFile;
            }
            // No override exists for this domain, so the standard path passed in is returned
            // unchanged.
            return standardFile;
        }

        /// <summary>
        /// Names the folder under the configuration folder whose per-plugin subfolders are searched
        /// for templates; being virtual, a derived page can point it at another set of templates.
        /// </summary>
        protected virtual string RootFolder
        {
            get { return "billreports"; }
        }

        protected override void InitForm(HtmlForm form)
        {
            CheckUserRights();
            form.EAdd<FendaVan.WebPluginFramework.Controls.PageTitle>(new FendaVan.WebPluginFramework.Controls.PageTitle("打印设置"));

            // Two columns and one row: CreateList fills column 0 with the search box and grid, and
            // CreateEdit fills column 1 with the editor at 80% width.
            TableLayoutPanel panel = form.EAdd<TableLayoutPanel>(new TableLayoutPanel(2, 1, TableLayoutFlags.DisableRowSpan));
            this.CreateList(panel);
            this.CreateEdit(panel);
        }


        /// <summary>
        /// Called first in InitForm, so a caller without the print-settings role gets an exception
        /// before any control is built; a derived page can override it to require another role.
        /// </summary>
        protected virtual void CheckUserRights()
        {
            if (!User.IsInRole("System.系统维护.打印设置"))
            {
                throw new AppSecurityException();
            }
        }

        private void CreateEdit(TableLayoutPanel panel)
        {

            this.txtFileEditor = new System.Web.UI.WebControls.TextBox()
            {
                Rows = 30,
                Width = Unit.Percentage(100),
                TextMode = TextBoxMode.MultiLine
            };
            this.txtFileEditor.Style.Add(HtmlTextWriterStyle.FontFamily, "Courier New");
            this.txtFileEditor.Style.Add(HtmlTextWriterStyle.FontSize, "11pt");
            VLayoutPanel editPanel = panel.Add<VLayoutPanel>(
                1, 2, 0, 1,
                new VLayoutPanel(),
                new TableLayoutOption(HorizontalAlign.Left, VerticalAlign.Top, Unit.Percentage(80)));
            editPanel.Add<System.Web.UI.WebControls.TextBox>(this.txtFileEditor);
            HLayoutPanel btnPanel = editPanel.Add<HLayoutPanel>(new HLayoutPanel());
            btnPanel.Add<TSButton>(new TSButton("保存", (sender, e) =>
                {
                    // Nothing happens until a grid row has been chosen. Save validates first, so
                    // invalid XML throws and any existing .chg file stays as it was.
                    if (this.Selected != null)
                    {
                        this.Selected.Save(this.txtFileEditor.Text);
                        AspUtil.Alert(this, this.Selected.DisplayName + "保存成功！");
                    }
                }));
            btnPanel.Add<TSButton>(new TSButton("恢复至默认", (sender, e) =>
            {
                if (this.Selected != null)
                {
                    // Revert throws when no .chg file exists, so the editor text and the alert
                    // change only after an override was actually removed; Read then returns the
                    // standard template's text.
                    this.Selected.Revert();
                    this.txtFileEditor.Text = this.Selected.Read();
                    AspUtil.Alert(this, this.Selected.DisplayName + "恢复至默认");
                }
            }));
        }

        private void CreateList(TableLayoutPanel panel)
        {
            VLayoutPanel queryPanel = panel.Add<VLayoutPanel>(
                0, 1, 0, 1, new VLayoutPanel(),
               new TableLayoutOption(HorizontalAlign.Left, VerticalAlign.Top));
            HLayoutPanel queryTemplate = queryPanel.Add<HLayoutPanel>(new HLayoutPanel());
            this.QueryTextBox = queryTemplate.Add<System.Web.UI.WebControls.TextBox>(new System.Web.UI.WebControls.TextBox()
            {
                Width = 130
            });
            // Rebinding calls DFDataTableEditor.GetData, which reads this box's current text as
            // the filter.
            queryTemplate.Add<TSButton>(new TSButton("查询", (obj, e) => this.mGrid.DataBind()));

            this.mGrid = queryPanel.Add<DFEditGrid>(new DFEditGrid(new DFDataTableEditor(this)));
            this.mGrid.DFGridSetEnabled = false;
            this.mGrid.Add(new DFEditGridColumn("DisplayName"));
            this.mGrid.Add(new DFEditGridColumn("PluginDisplayName"));
            // The selection is kept in ViewState because later save or revert clicks arrive as
            // separate postbacks that carry no grid selection.
            this.mGrid.SingleSelection += (sender, e) =>
            {
                this.Selected = (ReportRec)e.DmoObject;
                this.txtFileEditor.Text = this.Selected.Read();
            };
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Relies on mGrid having been created by CreateList, through InitForm, before this
            // line runs; binding only on the first request leaves later rebinds to the search
            // button.
            if (!IsPostBack) this.mGrid.DataBind();
        }

        private ReportRec Selected
        {
            // ReportRec is marked Serializable, which ViewState needs in order to hold it; the
            // getter returns null until a row has been chosen.
            get { return (ReportRec)this.ViewState["Selected"]; }
            set { this.ViewState["Selected"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Puts focus in the search box on every render, including after postbacks.
            string script = "<script language=javascript>document.getElementById('" + this.QueryTextBox.ClientID
                + "').focus();</script>";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Startup", script);
        }

        /// <summary>
        /// Supplies the grid's rows and reports every row as not editable, not deletable and not
        /// selectable through this interface.
        /// </summary>
        internal class DFDataTableEditor : IDFCollectionEditor
        {
            private ReportManage mPage = null;

            public DFDataTableEditor(ReportManage manage)
            {
                this.mPage = manage;
            }

            public System.Collections.IList GetData()
            {
                // Builds a fresh list from disk on every bind, filtered by the search box text and
                // limited to this page's RootFolder.
                return ReportRec.GetAll(this.mPage.QueryTextBox.Text, this.mPage.RootFolder) as IList;
            }

            public bool IsEditable(IDFField dfFieldInfo, object obj)
            {
                return false;
            }

            public bool CanDelete(object obj)
            {
                return false;
            }

            public bool CanSelect(object obj)
            {
                return false;
            }

            public Type DFClass
            {
                get { return typeof(ReportRec); }
            }

            public bool AllowDeletion
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Describes one template file: display name, plugin name and path are fixed at
        /// construction, while the template text is read from disk each time it is asked for.
        /// </summary>
        [Serializable]
        [DFClassAttribute]
        internal sealed class ReportRec
        {
            private readonly string mDisplayName;
            private readonly string mPluginName;
            private readonly string mFilename;

            private ReportRec(string displayName, string pluginName, string filename)
            {
                this.mDisplayName = displayName;
                this.mPluginName = pluginName;
                this.mFilename = filename;
            }

            [LogicName("单据")]
            public string DisplayName
            {
                get { return this.mDisplayName; }
            }

            public string PluginName
            {
                get { return this.mPluginName; }
            }

            [LogicName("模块")]
            public string PluginDisplayName
            {
                get
                {
                    // Looked up on every read, so it follows PluginManager's current entry for the
                    // plugin name stored here.
                    return PluginManager.Current.FindByName(this.PluginName).DisplayName;
                }
            }

            [LogicName("文件名")]
            public string Filename
            {
                get { return this.mFilename; }
            }

            public string Read()
            {
                // Prefers this domain's override file and falls back to the standard template.
                string filename = FS.FileExists(this.ChangedFilename)
                    ? this.ChangedFilename
                    : this.Filename;
                return FS.ReadAllText(filename);
            }

            public void Save(string text)
            {
                Valid(text);
                FS.WriteAllText(this.ChangedFilename, text);
            }

            private string ChangedFilename
            {
                get
                {
                    // Recomputed on each access from the current BLContext user's domain, so
                    // different domains read and write different override files for the same
                    // template.
                    string changedFile = Path.ChangeExtension(this.Filename, "chg");
                    if (!string.IsNullOrEmpty(BLContext.User.Domain))
                    {
                        changedFile = Path.ChangeExtension(
                            this.Filename,
                            BLContext.User.Domain + ".chg");
                    }
                    return changedFile;

                }
            }

            public void Revert()
            {
                if (FS.FileExists(this.ChangedFilename))
                {
                    FS.DeleteFile(this.ChangedFilename);
                }
                else
                {
                    throw new Exception("当前打印设置没有改变");
                }
            }

            private static void Valid(string xml)
            {
                // Validates against the bill report, reports and query schemas, with DTDs
                // prohibited and no XmlResolver. With no ValidationEventHandler set, any
                // well-formedness or schema error is thrown as an exception, which aborts Save
                // before anything is written.
                XmlReaderSettings settings = XmlUtil.GetDefaultReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;

                XmlSchemaSet set = new XmlSchemaSet();
                set.Add(BillReportParser.Schema);
                set.Add(BillReportParser.ReportsSchema);
                set.Add(XDQuery.Schema);

                settings.Schemas = set;
                settings.ValidationType = ValidationType.Schema;

                // Reading every node to the end is what drives the validation; the nodes
                // themselves are discarded.
                using (XmlReader r = XmlReader.Create(new StringReader(xml), settings))
                {
                    while (r.Read()) ;
                }
            }

            public static IList<ReportRec> GetAll(string text, string rootFolder)
            {
                List<ReportRec> files = new List<ReportRec>();
                foreach (Plugin p in PluginManager.Current.Plugins)
                {
                    // An IOException for one plugin skips the rest of that plugin's files; files
                    // already added are kept and the loop moves on to the next plugin.
                    try
                    {
                        // Searches ConfigFolder/rootFolder/pluginName for *.xml files, one folder
                        // per plugin.
                        string[] filenames = FS.GetFiles(Path.Combine(
                            Path.Combine(
                                FendaVan.WebPluginFramework.Wpf.Settings.ConfigFolder,
                                rootFolder),
                            p.Name),
                            "*.xml"
                            );
                        foreach (string filename in filenames)
                        {
                            string displayName = GetDisplayName(filename);
                            // An empty filter keeps every file; otherwise the display name, or its
                            // pinyin form, must contain the text as a case-sensitive substring.
                            if (string.IsNullOrEmpty(text))
                                files.Add(new ReportRec(displayName, p.Name, filename));
                            else if (displayName.Contains(text) || Converter.GetPinYin(displayName).Contains(text))
                                files.Add(new ReportRec(displayName, p.Name, filename));
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                return files;
            }

            private static string GetDisplayName(string f)
            {
                return BillReportParser.GetDisplayName(f);
            }

            public static ReportRec FromFile(string f)
            {
                // Takes the plugin name from the last directory in the path. For
                // "cfg/billreports/Sales/Order.xml", lastBackSlash is 21 and the search from 20
                // finds 15, so pluginBackSlash is 16 and Substring(16, 5) gives "Sales". The path
                // is expected to contain a separator.
                char[] chars = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                int lastBackSlash = f.LastIndexOfAny(chars);
                int pluginBackSlash = f.LastIndexOfAny(chars, lastBackSlash - 1) + 1;

                return new ReportRec(
                    GetDisplayName(f),
                    f.Substring(pluginBackSlash, lastBackSlash - pluginBackSlash),
                    f);
            }
        }
    }
}
