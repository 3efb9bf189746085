/*
 * Provides a lookup page for calculation functions. The query button passes the trimmed name text
 * to FunctionAttribute.FindNames, wraps each returned name in a Func row and keeps that list in
 * view state, and the grid reads it back through the nested Editor. Each row shows its name as a
 * FuncLinkButton. Clicking one looks the descriptor up again by the button text and writes its
 * signature and description into the literal placed in the table layout next to the grid. No row
 * is editable, deletable or selectable, so the grid serves only as a clickable name list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataForm.Util;
using Forks.EnterpriseServices.SimpleScript;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;
using FendaVan.WebPluginFramework.Controls;



namespace FendaVan.Web.Pages.Tools
{
    public class CalcFuncHelp : ServerPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding on the first request shows an empty grid, because List falls back to an
            // empty array until a query has stored results.
            if (!IsPostBack)
                this.dg.DataBind();
        }

        protected override void InitForm(HtmlForm form)
        {
            TextBox txtName = new TextBox();
            TSButton btnQuery = new TSButton("查询");
            // The handler replaces the stored list before rebinding, so the grid shows the latest
            // query. An empty box is passed to FindNames as an empty string.
            btnQuery.Click += delegate
            {
                this.List = Query(txtName.Text.Trim());
                this.dg.DataBind();
            };

            HLayoutPanel hp = new HLayoutPanel();
            hp.Add(new LiteralControl("函数名"));
            hp.Add(txtName);
            hp.Add(btnQuery);

            TableLayoutPanel tlp = new TableLayoutPanel(2, 1, TableLayoutFlags.HFix | TableLayoutFlags.VFix);
            // The Editor gets a reference to this page so that its GetData can read the page's
            // view-state list.
            this.dg = tlp.Add(0, 1, 0, 1, new DFEditGrid(new Editor(this)), new TableLayoutOption(HorizontalAlign.Center, VerticalAlign.Top));
            this.mDescViewer = tlp.Add(1, 2, 0, 1, new LiteralControl(), new TableLayoutOption(HorizontalAlign.Left, VerticalAlign.Top, Unit.Empty, Unit.Empty, true));

            this.dg.GridLayout = GridLayout.Top;
            this.dg.AllowPaging = false;

            // Each link button that the Name column creates gets its own click handler, attached
            // when the grid initialises that edit control.
            this.dg.Columns.EAdd(new DFEditGridColumn<FuncLinkButton>("Name")).InitEditControl +=
                delegate(object owner, InitEditControlEventArgs<FuncLinkButton> e)
                {
                    e.Control.Click +=
                        delegate(object sender, EventArgs interE)
                        {
                            // The sender's text is the function name written by ApplyToUI, so the
                            // lookup uses exactly what the row displays.
                            FunctionDescriptor fd = FunctionAttribute.GetDescriptor(((LinkButton)sender).Text);
                            // The signature is shown in bold and separated from the description by
                            // two line breaks.
                            this.mDescViewer.Text = "<b>" + fd.Sign + "</b><br><br>" + fd.Desc;
                        };
                };

            form.Controls.Add(new VLayoutPanel(
                new PageTitle("函数查询"),
                hp,
                tlp));
        }
        
        private DFEditGrid dg;
        private System.Web.UI.LiteralControl mDescViewer;

        /// <summary>
        /// Builds a new ArrayList sized to the number of matches, holding Func objects because the
        /// grid's DF class is Func.
        /// </summary>
        private static IList Query(string qbe)
        {
            IList<string> funnames = FunctionAttribute.FindNames(qbe);
            ArrayList result = new ArrayList(funnames.Count);
            foreach (string funname in funnames)
                result.Add(new Func(funname));

            return result;
        }

        public CalcFuncHelp()
        {
   
        }

        /// <summary>
        /// Backed by view state, so the query result survives postbacks. Reading it before any
        /// query yields an empty array instead of null.
        /// </summary>
        private IList List
        {
            get
            {
                IList list = (IList)this.ViewState["List"];
                if (list == null)
                    return new object[] { };
                return (IList)this.ViewState["List"];
            }
            set { this.ViewState["List"] = value; }
        }

        /// <summary>
        /// Marked serializable because lists of these rows are stored in view state.
        /// </summary>
        [Serializable]
        [DFClass]
        public class Func
        {
            private string mName;

            public Func(string name) { this.mName = name; }

            [DFPrompt("函数")]
            public string Name
            {
                get { return this.mName; }
                set { this.mName = value; }
            }
        }

        /// <summary>
        /// Adapter that lets the grid pull its rows from the page's List and refuses editing,
        /// deletion and selection for every row.
        /// </summary>
        private sealed class Editor : IDFCollectionEditor
        {
            private readonly CalcFuncHelp mPage;

            public Editor(CalcFuncHelp page)
            {
                this.mPage = page;
            }

            #region IDFCollectionEditor 成员

            public Type DFClass
            {
                get { return typeof(Func); }
            }

            public bool AllowDeletion
            {
                get { return false; }
            }

            public IList GetData()
            {
                return this.mPage.List;
            }

            public bool IsEditable(IDFField dfFieldInfo, object dfObject)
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

            #endregion 
        }

        /// <summary>
        /// Read-only edit control for the Name column. It renders the field's display string as
        /// link text and never reads a value back, so GetFromUI and ValidInput do nothing and
        /// GetValueFromUI returns null.
        /// </summary>
        private sealed class FuncLinkButton : LinkButton, IDFFieldEditor
        {
            private IDFField mDFField;

            public void ApplyToUI(object dfObject)
            {
                this.Text = this.DFField.ToDisplayString(dfObject);
            }

            public void GetFromUI(object dfObject)
            {

            }

            public void ValidInput()
            {

            }


            public IDFField DFField
            {
                get { return this.mDFField; }
                set { this.mDFField = value; }
            }

            public void ApplyValueToUI(object value)
            {
                this.Text = this.DFField.ValueToDisplayString(value);
            }

            public object GetValueFromUI()
            {
                return null;
            }

            public bool Readonly
            {
                // Always reports read-only, and the setter discards any value, so the grid cannot
                // switch it to editable.
                get { return true; }
                set { }
            }
        }
    }
}
