/*
 * Browse-grid row that turns a click anywhere on it into a postback. It then bubbles a Select
 * command whose argument is the row's DFDataRow, so the grid can react to selecting that row.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    namespace DataGrids
    {
        internal sealed class DFSingleSelectBrowseGridRow : DetailBrowseRow, IPostBackEventHandler
        {
            public DFSingleSelectBrowseGridRow(DFDataRow dataRow) : base(dataRow)
            {
            }

            protected override void RenderAttributes(HtmlTextWriter writer)
            {
                base.RenderAttributes(writer);
                writer.WriteAttribute("onClick", Page.ClientScript.GetPostBackEventReference(this, ""));
            }

            /// <summary>
            /// The postback argument is ignored, and the bound DataRow alone identifies the choice.
            /// </summary>
            public void RaisePostBackEvent(string eventArgument)
            {
                RaiseBubbleEvent(
                    this,
                    new CommandEventArgs("Select", DataRow));
            }
        }
    }
}
