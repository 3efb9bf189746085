/*
 * Builds the paged grid's footer: one cell spanning every column holds previous/next links, the
 * 'page x/y, N records' text and a go-to-page box, plus a grid-settings link when that is enabled.
 * The navigation links and the PageUp/PageDown hotkeys raise 'Page' commands with 'Prev' or
 * 'Next'. The go-to box posts back to RaisePostBackEvent in the other part of this class. The
 * optional pagerCreating callback runs last and receives the grid and the finished cell.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	internal partial class PagerBand : PagerBandBase , INamingContainer, IPostBackEventHandler
	{
		private readonly EventHandler<DFGridPagerCreatingEventArgs> mPagerCreating;
		public PagerBand(EventHandler<DFGridPagerCreatingEventArgs> pagerCreating)
		{
			mPagerCreating = pagerCreating;
		}
		protected override void CreateChildControls()
		{
			// A ColSpan equal to the column count makes the single footer cell span the whole
			// grid.
			HtmlTableCell cell = new HtmlTableCell { ColSpan = InterColumns.Count };
			AddLiteral(cell, "<span class='PrintInVisible'>");
			AddPrevPage(cell);
			Util.InsertBlank(cell);
			AddNextPage(cell);
			AddLiteral(cell, "&nbsp;</span>");
			AddPages(cell);
			Util.InsertBlank(cell);
			AddTurnToPage(cell);
            if (Grid.DFGridSetEnabled)
                cell.Controls.Add(DFGridSettingService.CreateGridSettingLink(Grid));
			HtmlTableRow foot = new HtmlTableRow();
			foot.Attributes["class"] = "foot";
			foot.Cells.Add(cell);
			Controls.Add(foot);
			CreatePagingHotkeys();
			if (mPagerCreating != null)
				mPagerCreating(Grid,new DFGridPagerCreatingEventArgs(cell));
		}

		private static HotKey CreateHotKey(Key key, string cmdName, string cmdArg)
		{
			HotKey result = new HotKey();
			result.Key = key;
			result.CommandName = cmdName;
			result.CommandArgument = cmdArg;
			return result;
		}


		private void CreatePagingHotkeys()
		{
			// Only one grid per page gets paging hotkeys: the first grid to build claims the
			// page-wide Items slot, and a later build of that same grid still passes the
			// ReferenceEquals check.
			if (OtherDFDataGridEnabledHotkeyPaging)
				return;
			// There is no PageUp key on the first page and no PageDown key on the last.
			if (!Grid.PagerInfo.IsFirstPage)
				Controls.Add(CreateHotKey(Key.PageUp, "Page", "Prev"));
			if (!Grid.PagerInfo.IsLastPage)
				Controls.Add(CreateHotKey(Key.PageDown, "Page", "Next"));

			MarkUsingHotkeyPaging();
		}



		private const string OTHER_GRID = "HotkeyPagingDFDataGrid";
		private bool OtherDFDataGridEnabledHotkeyPaging
		{
			get
			{
				Object obj = Page.Items[OTHER_GRID];
				return obj != null && ! ReferenceEquals(obj,Grid);
			}
		}

		private void MarkUsingHotkeyPaging()
		{
			Page.Items[OTHER_GRID] = Grid;
		}

		private const string NewPageNoTextBox = "NewPageNo";
		private void AddTurnToPage(Control cell)
		{
			AddLiteral(cell, "<span class='PrintInVisible'>");
			HyperLink turn = new HyperLink { Text = "转到" };
			// Clicking the link posts back with the argument 'Page', the value RaisePostBackEvent
			// checks before paging.
			turn.NavigateUrl = Page.ClientScript.GetPostBackClientHyperlink(this, "Page");
			cell.Controls.Add(turn);
			AddLiteral(cell, "第");
			// The fixed ID lets txtNewPageNo find the box through FindControl, and
			// INamingContainer keeps it unique per pager; MaxLength caps an entry at five
			// characters.
			TextBox pageTextBox = new TextBox
				{
					ID = NewPageNoTextBox,
					Width = new Unit(3.5, UnitType.Ex),
					MaxLength = 5
				};
			pageTextBox.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
			// Enter (keyCode 13) triggers the same postback and sets returnValue to false to
			// cancel the key's default action.
			pageTextBox.Attributes["onkeydown"] = "if(event.keyCode==13){" +
				Page.ClientScript.GetPostBackEventReference(this, "Page") + ";event.returnValue=false;}";
			// Prefilled with the one-based page number, e.g. 3 while CurrentPage is 2.
			pageTextBox.Text = Grid.PagerInfo.CurrentPageNo.ToString(System.Globalization.CultureInfo.InvariantCulture);
			cell.Controls.Add(pageTextBox);
			AddLiteral(cell, "页</span>");
		}
		private void AddPages(Control cell)
		{
			// With page 3 of 10 and 95 records, the text reads '第3/10页 共95条记录'.
			AddLiteral(cell, "第" + Grid.PagerInfo.CurrentPageNo + "/");
			AddPageCount(cell);
			AddLiteral(cell, "页&nbsp;共");
			AddRecordCount(cell);
			AddLiteral(cell, "条记录");
		}
        private static LinkButton CreateLink(string text, string cmd, string arg)
        {
            LinkButton result =
                new LinkButton { Text = text, CommandName = cmd, CommandArgument = arg, CausesValidation = false };
            return result;
        }
		private void AddRecordCount(Control cell)
		{
			// When TotalCount is int.MaxValue the count is unknown, so a '?' link issuing
			// 'QueryTotalCount' is shown instead of the number.
			if (Grid.PagerInfo.TotalCountIsMax)
			{
				cell.Controls.Add(CreateLink("?", "QueryTotalCount", ""));
			}
			else
			{
				AddLiteral(cell, Grid.PagerInfo.TotalCount.ToString());
			}
		}
		private void AddPageCount(Control cell)
		{
			if (Grid.PagerInfo.TotalCountIsMax)
			{
				cell.Controls.Add(CreateLink("?", "QueryTotalCount", ""));
			}
			else
			{
				AddLiteral(cell, Grid.PagerInfo.PageCount.ToString());
			}
		}
		private void AddPrevPage(Control cell)
		{
			// On the first page the label is plain text, so there is no link back.
			if (!Grid.PagerInfo.IsFirstPage)
				cell.Controls.Add(CreateLink("上页", "Page", "Prev"));
			else
				AddLiteral(cell, "上页");
		}
		private void AddNextPage(Control cell)
		{
			if (!Grid.PagerInfo.IsLastPage)
				cell.Controls.Add(CreateLink("下页", "Page", "Next"));
			else
				AddLiteral(cell, "下页");
		}
		private static void AddLiteral(Control cell, string text)
		{
			cell.Controls.Add(new LiteralControl(text));
		}

		private TextBox txtNewPageNo { get { return  (TextBox) FindControl(NewPageNoTextBox); } }
	}
}
