/*
 * Twenty-pixel checkbox column. The header holds a select-all box that calls the client function
 * DFDataGrid_SelectAll with itself. Each detail row gets a MultiSelectionCell whose state the grid
 * editor's GetDefaultSelection picks for that row's data item. HeaderText defaults to '多选' when
 * empty.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	internal class MultiSelectionColumn : DFGridColumn
	{
		public MultiSelectionColumn():base(true)
		{
			PreferWidth = Unit.Pixel(20);				
		}
		internal override HtmlTableCell RenderHeader()
		{
			HtmlTableCell cell = new HtmlTableCell("th");
			HtmlInputCheckBox checkBox = new HtmlInputCheckBox();
			checkBox.Attributes["onclick"]="DFDataGrid_SelectAll(this)";
			cell.Width = "20px";
			cell.Controls.Add(checkBox);
			return cell;
		}
		internal override HtmlTableCell RenderDetail(int detailRowIndex)
		{
			return new MultiSelectionCell(Owner.GridEditor.GetDefaultSelection(Owner.InterData[detailRowIndex]));
		}

		public override string HeaderText
		{
			get
			{
				if (string.IsNullOrEmpty(base.HeaderText))
					base.HeaderText = "多选";
				return base.HeaderText;
			}
		}
	}
}
