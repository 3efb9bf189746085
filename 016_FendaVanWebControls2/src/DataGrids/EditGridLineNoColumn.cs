/*
 * Line-number column for the edit grid: the header cell reads '序号', and each detail cell shows the
 * zero-based row index plus one, centered, so row 0 shows '1'.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI.HtmlControls;

	internal sealed class EditGridLineNoColumn : DFGridColumn
	{
		public EditGridLineNoColumn():base(true)
		{}
		internal override HtmlTableCell RenderHeader()
		{
			return new HtmlTableCell("th"){ 
				InnerText = Title,
			};
		}
		internal override string Title { get { return "序号"; } }
		internal override HtmlTableCell RenderDetail(int detailRowIndex)
		{
			return new HtmlTableCell{
				InnerText = (detailRowIndex+1).ToString(),
				Align = "center",
			};
		}
	}
}
