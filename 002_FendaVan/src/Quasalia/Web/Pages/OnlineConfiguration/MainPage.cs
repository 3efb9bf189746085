/*
 * Page listing configuration items in a read-only grid, with a group drop-down, a text filter and
 * an edit dialog button on each row. A Domain=1 query string switches the required role and the
 * title to the B3 variant. The role check throws before any control is built. Group changes, the
 * filter box, the filter button and every edit button all rebind the grid, and GridEditor reads
 * the current filter text and group through callbacks into this page.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.Utils.Collections;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;

namespace Quasalia.Web.Pages.OnlineConfiguration
{
	public sealed class MainPage : ServerPage
	{
		DFEditGrid dg;

        private bool IsB3DomainConfiguration
        {
            get
            {
                return Request.QueryString["Domain"] == "1";
            }
        }
		
		protected override void InitForm(HtmlForm form)
		{
			string cellName = IsB3DomainConfiguration?"B3Frameworks.系统维护.系统参数":"System.系统维护.系统参数";
			if (!User.IsInRole(cellName))
				throw new AppSecurityException();
			

			form.EAdd(new PageTitle(IsB3DomainConfiguration?"板块在线设置":"系统在线设置"));
			var panel = form.EAdd(new VLayoutPanel());

			{
				var filterBar = panel.Add(new HLayoutPanel());
				filterBar.Add(new SimpleLabel("分组"));
				selectGroup=new DropDownList ();
                selectGroup.AutoPostBack=true;
                // dg is assigned further down; the handler reads it only when the event fires,
                // after InitForm has finished.
                selectGroup.SelectedIndexChanged+= ( sender,e)=>{dg.DataBind();};
				filterBar.Add(selectGroup);
                filterBar.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
				_filterStringBox = filterBar.Add(new TextBox());
				_filterStringBox.Width=130;
				// The box has no AutoPostBack, so TextChanged is raised on the next postback, such
				// as the filter button or a group change.
				_filterStringBox.TextChanged+=(sender,e)=>{dg.DataBind();};
				filterBar.Add(new TSButton("过滤", (sender, e) => dg.DataBind()));
			}

			// The group callback reads SelectedValue at bind time. The empty first item gives an
			// empty value, which GetData treats as no group filter.
			dg = panel.Add(new DFEditGrid(new GridEditor(GetFilterString,()=>selectGroup.SelectedValue)));
			dg.Width = Unit.Percentage(98);
			dg.AllowPaging = false;
			dg.Columns.EAdd(new DFGridCustomExtColumn((obj, cell, rowIndex) =>
			{
				// The row index into the bound data yields the ConfigItem, and its Name selects
				// the item in EditDialog.aspx.
				var configItem = (ConfigItem)dg.Data[rowIndex];
				var url = "EditDialog.aspx?Name=" + configItem.Name;
				var button = CreateDialog(url);
                button.Text = "编辑";
                button.Click += (sender, e) => dg.DataBind();
				cell.Controls.Add(button);

			}) { Align = AlignMode.Center,HeaderText = "编辑"});
			dg.Columns.Add(new DFEditGridColumn("Group"));
			dg.Columns.Add(new DFEditGridColumn("LogicName"));

			// Wrapping in pre keeps the line breaks and spacing of the description text.
			dg.Columns.EAdd(new DFGridCustomExtColumn((obj, cell, rowIndex) =>	cell.Controls.Add(new LiteralControl(string.Format("<pre>{0}</pre>",((ConfigItem)obj).Description))))
				{
					Align = AlignMode.Center,HeaderText = "描述"
				});
			dg.Columns.Add(new DFEditGridColumn("Value"));

		}

		private static Button CreateDialog(string url)
		{
			// The B3 adapter's button is used when it returns one; otherwise a plain
			// OpenDialogButton is built for the same URL.
			var button = B3WpfPageAdapter.CreateDialogButton(url);
			if (button != null)
			{
				return button;
			}
			return new OpenDialogButton(url, 500, 300);
		}
		
		private DropDownList selectGroup;
		private TextBox _filterStringBox;
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Focus is set on every render, so the filter box regains the cursor after each
			// postback.
			_filterStringBox.Focus();
		}

	    private string GetFilterString()
		{
			return _filterStringBox.Text;
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
			// Runs only on the first request. The grid is bound before the group list is filled,
			// and the list starts with an empty item meaning all groups.
			if (!IsPostBack)
			{
			    dg.DataBind();
				selectGroup.Items.Add(new ListItem(""));
				foreach (string s in GridEditor.GetEnableGroups())
				{
					selectGroup.Items.Add(s);
				}
			}
        }
	}   
}
