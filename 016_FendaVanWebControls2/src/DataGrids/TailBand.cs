/*
 * Footer band without navigation: one row of class 'foot' whose single cell shows the total as
 * '共N条记录'.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	
	internal sealed class TailBand : PagerBandBase
	{
		protected override void CreateChildControls()
		{
			HtmlTableCell cell = new HtmlTableCell();
			cell.InnerText = "共" + Grid.PagerInfo.TotalCount + "条记录";
			HtmlTableRow foot = new HtmlTableRow();
			foot.Attributes["class"] = "foot";
			foot.Cells.Add(cell);
			Controls.Add(foot);
		}
    }
}
