/*
 * Provides an admin page for editing the script attached to a business-logic method, a class with
 * before and after hooks. Three auto-posting choice boxes cascade from module to category to
 * operation. Each change clears the lower boxes and narrows their lists through CodeArgument.
 * Picking an operation loads its stored script, or the template when none exists. The grid lists
 * stored scripts for loaded plugins, and selecting a row fills the editors. Save and Clear write
 * through BLMethodEventsIOService and rebind the grid, and grid deletion routes through the nested
 * editor.
 */
using Forks.EnterpriseServices.DataForm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BIPlugins;
using FendaVan.WebPluginFramework.BIPlugins.BLEvents;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.Web.Pages.Tools
{
    internal sealed class BLMethodEventsEditPage : ServerPage
    {
        /// <summary>
        /// The template shown when an operation has no stored script and written back into the text
        /// box after Clear; tabs indent its methods.
        /// </summary>
        const string DefaultCode = "class BLMethodEvents(BLMethodEventsBase):\r\n\tdef before(self):\r\n\t\tpass\r\n\r\n\tdef after(self):\r\n\t\tpass\r\n\r\n";

        TextBox txtSource;
        ChoiceBox cbbMethods, cbbBL, cbbPlugin;
        DFBrowseGrid mGrid;

        protected override void InitForm(HtmlForm form)
        {
            var gridzone = new FendaVan.WebControls2.WebParts.WebPartZone(1, "grid");
            mGrid = new DFBrowseGrid(new BLMethodEditor(), GetQueryDom()) { AllowDeletion = true };
            gridzone.Add("已设置的业务逻辑", 0, mGrid);
            mGrid.Width = Unit.Percentage(100);
            // Clicking a grid row copies that stored record into the choice boxes and the text
            // box.
            mGrid.SingleSelection += (sender, e) => AppRowToEditUI(e.Row);
            mGrid.Columns.Add(new DFBrowseGridColumn("PluginName", "模块"));
            mGrid.Columns.Add(new DFBrowseGridColumn("InterfaceName", "分类"));
            mGrid.Columns.Add(new DFBrowseGridColumn("MethodName", "操作"));
            mGrid.DataFilter = dt =>
            {
                foreach (var row in dt.Rows)
                {
                    // The query only returns rows whose Plugin is among the loaded plugins, so
                    // First finds a match for every row returned.
                    row["PluginName"] = PluginManager.Current.Plugins.First(p => p.Name == (string)row["Plugin"]).DisplayName;
                    // Type.GetType yields null when the stored name cannot be resolved; that row's
                    // InterfaceName is then left unset instead of failing the bind.
                    var type = Type.GetType((string)row["Interface"]);
                    if (type != null)
                        row["InterfaceName"] = LogicNameAttribute.GetLogicName(type);
                }
            };

            txtSource = new TextBox { Rows = 30, Width = Unit.Percentage(90), TextMode = TextBoxMode.MultiLine };
            cbbMethods = CreateChoiceBox(@"Wpf_BLMethods", (sender, e) =>
            {
                // Shows the stored script for the picked operation, falling back to the template
                // when Get returns null.
                txtSource.Text = BLMethodEventsIOService.Get(((ChoiceBox)sender).Value) ?? DefaultCode;
            });
            cbbBL = CreateChoiceBox(@"Wpf_BlInterfaces", (sender, e) => ResetArgument(cbbMethods, ((ChoiceBox)sender).Value));
            cbbPlugin = CreateChoiceBox(@"Wpf_Modules", (sender, e) =>
            {
                // Changing the module invalidates both lower boxes; operations get an empty
                // argument until a category is picked again.
                ResetArgument(cbbBL, ((ChoiceBox)sender).Value);
                ResetArgument(cbbMethods, String.Empty);
            });

            var choicePanel = new TableLayoutPanel(3, 1);
            choicePanel.Add(0, 1, 0, 1, new LabeledControl<ChoiceBox>("模块", cbbPlugin));
            choicePanel.Add(1, 2, 0, 1, new LabeledControl<ChoiceBox>("分类", cbbBL));
            choicePanel.Add(2, 3, 0, 1, new LabeledControl<ChoiceBox>("操作", cbbMethods));

            var panel = new VLayoutPanel();
            panel.Add(new FendaVan.WebPluginFramework.Controls.PageTitle("业务逻辑设置"));
            panel.Add(choicePanel);
            panel.Add(txtSource);
            panel.Add(new HLayoutPanel { CreateSaveButton(), CreateResetButton() });
            panel.Add(gridzone);
            form.Controls.Add(panel);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Makes Tab insert a tab character at the caret in every textarea instead of moving
            // focus, replacing any selection and putting the caret after it. IE below document
            // mode 11 uses document.selection instead of selectionStart and selectionEnd.
            string setTabKeyDown = @"
$(function(){
  $('textarea').bind('keydown',function(e){
    if(e.keyCode == 9){
      e.preventDefault();
      if(browserContext.Browser == 'IE' &&  document.documentMode < 11){
        var range = document.selection.createRange();
        range.text = '\t';
      }
      else{
        var start = this.selectionStart;
        var end = this.selectionEnd;
        var val = $(this).val();
        $(this).val(val.substring(0,start) + '\t' + val.substring(end));
        this.selectionStart = this.selectionEnd = start+1;
      }
    }
  });
});
";
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SetTab", setTabKeyDown, true);
        }

        private void AppRowToEditUI(DFDataRow row) {
            cbbPlugin.Value = (string)row["Plugin"];
            cbbPlugin.DisplayValue = (string)row["PluginName"];
            cbbBL.Value = (string)row["Interface"];
            cbbBL.DisplayValue = (string)row["InterfaceName"];
            // CodeArgument is set so each box's list matches its parent, as the change handlers
            // would have done.
            cbbBL.CodeArgument = cbbPlugin.Value;
            cbbMethods.Value = (string)row["Method"];
            cbbMethods.DisplayValue = (string)row["MethodName"];
            cbbMethods.CodeArgument = cbbBL.Value;
            txtSource.Text = (string)row["Script"];
        }

        private static DQueryDom GetQueryDom()
        {
            var dom = new DQueryDom(new JoinAlias(typeof(BLMethodEventsRec)));

            dom.Columns.Add(DQSelectColumn.Field("Plugin"));
            dom.Columns.Add(DQSelectColumn.Field("Interface"));
            dom.Columns.Add(DQSelectColumn.Field("Method"));
            dom.Columns.Add(DQSelectColumn.Field("Script"));

            var valueList = new List<IDQExpression>();
            foreach (var plugin in PluginManager.Current.Plugins)
            {
                valueList.Add(DQExpression.Value(plugin.Name));
            }
            // Restricts the grid to records whose Plugin matches a currently loaded plugin name.
            dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("Plugin"), valueList.ToArray()));
            return dom;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binds only on first load; postbacks rebind explicitly after Save, Clear or a
            // deletion.
            if (!IsPostBack)
                mGrid.DataBind();
        }

        private TSButton CreateSaveButton()
        {
            var btn = new TSButton("保存");
            btn.Click += (sender, e) =>
            {
                ValidMethodsSelected();

                // Runs before Put, so a script it rejects by throwing is never stored.
                PythonSecurityUtil.Check(txtSource.Text);

                // Stores the operation's display name alongside its value, which the grid later
                // shows as MethodName.
                BLMethodEventsIOService.Put(cbbPlugin.Value, cbbBL.Value, cbbMethods.DisplayValue, cbbMethods.Value, txtSource.Text);
                mGrid.DataBind();
                AspUtil.Alert(this, "保存成功");
            };
            return btn;
        }

        private void ValidMethodsSelected()
        {
            if (cbbMethods.IsEmpty)
            {
                throw new ApplicationException("请先选择'操作'");
            }
        }

        private TSButton CreateResetButton()
        {
            var btn = new TSButton("清除");
            btn.Click += (sender, e) =>
            {
                ValidMethodsSelected();

                // Resets by the operation value alone, the same key the grid's Delete uses.
                BLMethodEventsIOService.Reset(cbbMethods.Value);
                txtSource.Text = DefaultCode;
                mGrid.DataBind();
            };
            return btn;
        }

        static ChoiceBox CreateChoiceBox(string datakind, EventHandler valueChanged)
        {
            // AutoPostBack makes each selection reach the server so the cascading handlers run.
            var chk = new ChoiceBox(datakind) { AutoPostBack = true, Width = Unit.Pixel(100) };
            chk.SelectedValueChanged += valueChanged;
            chk.EnableInputArgument = true;
            return chk;
        }

        static void ResetArgument(ChoiceBox chk, string arg)
        {
            // Clears both value and display text so a selection from the previous parent cannot
            // remain visible or be saved.
            chk.CodeArgument = arg;
            chk.DisplayValue = String.Empty;
            chk.Value = String.Empty;
        }

        /// <summary>
        /// Serves the grid: any row may be deleted, deletion resets that method's script like
        /// Clear, and Load pages the grid's query through DFDataAdapter.
        /// </summary>
        private sealed class BLMethodEditor : IDFDataTableEditor
        {
            bool IDFDataTableEditor.CanDelete(DFDataRow row)
            {
                return true;
            }

            void IDFDataTableEditor.Delete(DFDataRow row)
            {
                var method = (string)row["Method"];
                BLMethodEventsIOService.Reset(method);
            }

            PagedDFDataTable IDFDataTableEditor.Load(LoadArguments args)
            {
                return new DFDataAdapter(args).PagedFill();
            }
        }
    }
}
