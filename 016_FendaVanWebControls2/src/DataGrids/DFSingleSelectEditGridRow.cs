/*
 * Edit-grid row that posts back when double-clicked and turns that postback into a bubbled
 * 'Select' command whose argument is the row's data object; the event argument is ignored.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;
	using System.Web.UI.WebControls;

	internal sealed class DFSingleSelectEditGridRow : EditDetailRow, IPostBackEventHandler
	{
		public DFSingleSelectEditGridRow(DFEditGrid grid,object dmoObject):base(grid,dmoObject)
		{}

		protected override void RenderAttributes(HtmlTextWriter writer)
		{
			base.RenderAttributes(writer);
			writer.WriteAttribute("onDblClick", Page.ClientScript.GetPostBackEventReference(this, ""));
		}
		public void RaisePostBackEvent(string eventArgument)
		{
			RaiseBubbleEvent(this, new CommandEventArgs("Select", mDmoObject));
		}
	}
}
