/*
 * Table row bound to one data object. Before its normal attributes, it writes one '_DF_'+name
 * attribute for each grid ValueColumns entry, holding that field's display string. The metadata
 * comes from the object's runtime type.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Forks.EnterpriseServices.DataForm;

	internal class EditDetailRow : HtmlTableRow
	{
		protected readonly DFEditGrid mGrid;
		protected readonly object mDmoObject;
		public EditDetailRow(DFEditGrid grid,object dmoObject)
		{
			mGrid = grid;
			mDmoObject = dmoObject;
		}
		protected override void RenderAttributes(HtmlTextWriter writer)
		{
			IDFInfo info = DFInfo.Get(mDmoObject.GetType());
			foreach (string name in mGrid.ValueColumns)
				writer.WriteAttribute("_DF_"+name, info.Fields[name].ToDisplayString(mDmoObject));
			base.RenderAttributes(writer);
		}
	}
}
