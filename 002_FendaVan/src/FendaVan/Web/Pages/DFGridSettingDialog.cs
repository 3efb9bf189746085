/*
 * Shows a modal dialog for editing a grid's column settings and hands the result back to the
 * opener as XAML through window.returnValue. The first request posts nothing, so InitForm only
 * registers a script that copies the two dialog arguments into hidden fields and posts back. On
 * that postback ColumnPrompts is present, and the grid and buttons are built. OnLoad registers the
 * hidden fields again on every request so both values reach later postbacks, and it binds the grid
 * once, recording that in ViewState. Grid rows come from GetData through SettingGridEditor and
 * stay in ViewState between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using FendaVan.WebControls2;
using System.Collections;
using FendaVan.WebControls2.DataGrids;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DFXaml2;
using System.Web.UI.HtmlControls;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages
{
    public class DFGridSettingDialog : ServerPage
    {
        /// <summary>
        /// Built only when ColumnPrompts is posted and null on the bootstrap request; OnLoad does
        /// not touch it then because IsFirstLoad is false.
        /// </summary>
        private DFEditGrid SettingGrid;

        protected override void InitForm(HtmlForm form)
        {
            // No prompts posted means the dialog has just opened, so the opener's arguments are
            // fetched before any controls are built.
            if (string.IsNullOrEmpty(ColumnPrompts))
            {
                string reloadClientScript = @"
document.all.DFGridSettingDialog_ColumnPrompts.value = window.dialogArguments[0];
document.all.DFGridSettingDialog_Setting.value = window.dialogArguments[1];
";
                // Index 0 of dialogArguments holds the comma-separated column names and index 1
                // the saved setting XAML. After copying them, the script posts back to this page,
                // so the next request takes the else branch.
                Page.ClientScript.RegisterStartupScript(GetType(), "Reload", reloadClientScript + Page.ClientScript.GetPostBackClientHyperlink(this,string.Empty), true);
            }
            else
            {
                VLayoutPanel vPanel = new VLayoutPanel();
                form.Controls.Add(vPanel);
                //创建列配置网格
                CreateSettingGrid(vPanel);
                //创建窗体按钮
                CreateButtons(vPanel);
            }        
        }

        private bool SettingGridBinded
        {
            // Only presence is checked, so the flag reads true once any value has been stored.
            get { return ViewState["SettingGridBinded"] != null; }
            set { ViewState["SettingGridBinded"] = value; }
        }

        private void CreateSettingGrid(VLayoutPanel panel)
        {
            SettingGrid = panel.Add(new DFEditGrid(new SettingGridEditor(this)));
            SettingGrid.AllowPaging = false;
            SettingGrid.Add(new DFEditGridColumn<DFValueLabel>("Name"));
            SettingGrid.Add(new DFEditGridColumn("InVisible"));
            SettingGrid.Add(new DFEditGridColumn("Width"));
            SettingGrid.Add(new DFEditGridColumn("Alias"));
            SettingGrid.Add(new DFEditGridOrderChangeColumn("排序"));
        }


        public string ColumnPrompts
        {
            get
            {
                // Filled by the startup script and carried forward by the hidden field that OnLoad
                // registers; null or empty until the bootstrap postback.
                return Request.Form[ "DFGridSettingDialog_ColumnPrompts"];
            }
        }

        public string Setting
        {
            get
            {
                return Request.Form["DFGridSettingDialog_Setting"];
            }
        }

        protected void CreateButtons(VLayoutPanel vPanel)
        {
            HLayoutPanel hPanel = new HLayoutPanel();

            TSButton okButton = new TSButton("确定");
            hPanel.Add(okButton);
            okButton.Click += delegate
            {
                // Copies the user's edits from the grid into the row objects held in Data.
                SettingGrid.GetFromUI();
                // Unnamed column positions are compared as joined strings. With rows [未命名, A, 未命名]
                // the baseline is "0,2"; moving A to the top gives "1,2", the strings differ, and
                // the save is refused.
                if (string.Join(",", GetNoNameColIndex(Data).Select(i => i.ToString()).ToArray())
                    != string.Join(",", RawNoNameColIndex.Select(i => i.ToString()).ToArray()))
                {
                    AspUtil.Alert(this, "未命名列的顺序不能改变！");
                    return;
                }

                string result;
                DFGridColumnSet[] columnSets = new DFGridColumnSet[Data.Count];
                for (int i = 0; i < Data.Count; i++)
                {
                    columnSets[i] = (DFGridColumnSet)Data[i];
                }
                // Rows are serialized in their current grid order, so reordering is kept.
                result = DFXamlUtil.WriteXaml(columnSets);
                // Encoding stops quotes and line breaks in the XAML from ending the single-quoted
                // script string.
                Page.ClientScript.RegisterStartupScript(GetType(), "Return", "window.returnValue='" + HttpUtility.JavaScriptStringEncode(result) + "';window.close();", true);
            };           

            TSButton cancelButton = new TSButton()
            {
                Text = "取消",
                OnClientClick = "window.close();",
            };
            hPanel.Add(cancelButton);

            TSButton clearButton = new TSButton("还原");
            clearButton.Click += delegate
            {
                // Returns an empty string to the opener instead of XAML.
                Page.ClientScript.RegisterStartupScript(GetType(), "Return", "window.returnValue='';window.close();", true);
            };
            hPanel.Add(clearButton);

            vPanel.Add(hPanel);
            // OK and restore are disabled unless the current user holds the column-setting role;
            // cancel stays available.
            okButton.Enabled = clearButton.Enabled = CurrentUser.IsInRole("System.系统维护.表格列设置");
        }
               

        public ArrayList Data
        {
            // Kept in ViewState, so GetData builds the rows once and later postbacks reuse the
            // same list, including edits copied in by GetFromUI.
            get { return (ArrayList)ViewState["Data"]; }
            set{ ViewState["Data"] = value; }
        }

        public IList<int> RawNoNameColIndex
        {
            // Positions of unnamed columns recorded when the rows were first built; the OK handler
            // checks the current positions against this baseline.
            get { return (IList<int>)ViewState["NoNameColIndex"]; }
            set { ViewState["NoNameColIndex"] = value; }
        }

        public IList GetData()
        {
            if (Data != null)
                return Data;
            Data = new ArrayList();
            // Empty entries are dropped, so "A,,B" yields two rows, A and B, each starting with
            // default settings.
            string[] columnPropts = ColumnPrompts.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string col in columnPropts)
            {
                Data.Add(new DFGridColumnSet() { Name = col });
            }
            // Saved settings and the unnamed-column baseline are applied only on the first bind.
            if (IsFirstLoad)
            {
                RestoreSetting(Data);
                SetRawNoNameColIndex(Data);
            }         
            return Data;
        }

        private void SetRawNoNameColIndex(ArrayList list)
        {
            RawNoNameColIndex = new List<int>();
            foreach (DFGridColumnSet item in list)
            {
                if (item.Name == "未命名")
                    RawNoNameColIndex.Add(list.IndexOf(item));
            }
        }
        /// <summary>
        /// Same scan as SetRawNoNameColIndex, but it returns the positions so the OK handler can
        /// check the edited order.
        /// </summary>
        private static IList<int> GetNoNameColIndex(ArrayList list)
        {
            List<int> result = new List<int>();
            foreach (DFGridColumnSet item in list)
            {
                if (item.Name == "未命名")
                    result.Add(list.IndexOf(item));
            }
            return result;
        }
        private void RestoreSetting(ArrayList result)
        {
            if (String.IsNullOrEmpty(Setting))
                return;
            var defaultSetting = (DFGridColumnSet[])DFXamlUtil.Load(Setting);
            foreach (DFGridColumnSet gridSet in result)
            {
                try
                {
                    // Settings are matched by column name. A name absent from the saved setting
                    // makes First throw, the catch skips it, and that row keeps its defaults. Only
                    // visibility, width and alias are copied, so row order follows ColumnPrompts.
                    var id = defaultSetting.First(i => i.Name == gridSet.Name);
                    gridSet.InVisible = id.InVisible;
                    gridSet.Width = id.Width;
                    gridSet.Alias = id.Alias;
                }
                catch { }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Registering both hidden fields again on each request carries the values to the next
            // postback; null becomes an empty string.
            Page.ClientScript.RegisterHiddenField("DFGridSettingDialog_ColumnPrompts", string.IsNullOrEmpty(ColumnPrompts) ? string.Empty : ColumnPrompts);
            Page.ClientScript.RegisterHiddenField("DFGridSettingDialog_Setting", string.IsNullOrEmpty(Setting) ? string.Empty : Setting);
            if (IsFirstLoad)
            {
                // Binding pulls rows through SettingGridEditor into GetData; the flag keeps later
                // postbacks from binding again.
                SettingGrid.DataBind();
                SettingGridBinded = true;
            }
        }

        protected bool IsFirstLoad
        {
            get
            {
                return !SettingGridBinded && !string.IsNullOrEmpty(ColumnPrompts);
            }
        }
    }

    #region GridSettingEditor

    /// <summary>
    /// Gives the grid its rows from the page's GetData, typed as DFGridColumnSet, with every field
    /// editable and no row deletable or selectable.
    /// </summary>
    class SettingGridEditor : IDFCollectionEditor
    {
        private readonly DFGridSettingDialog mPage;

        public SettingGridEditor(DFGridSettingDialog page)
        {
            mPage = page;
        }

        public IList GetData()
        {
            return mPage.GetData();
        }

        public bool IsEditable(IDFField dfFieldInfo, object obj)
        {
            return true;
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
            get
            {
                return typeof(DFGridColumnSet);
            }
        }


        public bool AllowDeletion
        {
            get { return false; }
        }
    }
    #endregion
}
