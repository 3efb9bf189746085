/*
 * Handles the pager's go-to-page postback. A non-numeric entry is ignored. The number is clamped
 * to 1..PageCount, so 0 becomes 1 and 12 with 5 pages becomes 5. A 'Page' command carrying the
 * zero-based index then bubbles up.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System;

    using System.Globalization;

    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    using System.Web.UI.WebControls;
    using Forks.Utils;
    using FendaVan.WebControls2;
	
	internal partial class PagerBand
	{
		public void RaisePostBackEvent(string eventArgument)
		{
			int pageNo;


            if (!Int32.TryParse(txtNewPageNo.Text, out pageNo))
                return;
			pageNo = Math.Min(pageNo,Grid.PagerInfo.PageCount);
			pageNo = Math.Max(1,pageNo);
			if (eventArgument == "Page")
				RaiseBubbleEvent(this, new CommandEventArgs("Page", (pageNo - 1).ToString(NumberFormatInfo.InvariantInfo)));
		}
	}
}
