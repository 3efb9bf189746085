/*
 * Table rows for the grid. Every row gets the DFGrid CSS class. Detail rows also turn a click
 * anywhere on the row into a postback and bubble a Select command carrying their line number up to
 * the grid.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.DFGrids
{
    internal class DFGridRow : HtmlTableRow
    {
        public DFGridRow()
        {
            this.Attributes["class"] = "DFGrid";
        }
    }

    internal sealed class DFDetailGridRow : DFGridRow, IPostBackEventHandler
    {
        private readonly int mLineNo;

        public DFDetailGridRow(int lineNo)
        {
            mLineNo = lineNo;
        }

        public int LineNo
        {
            get { return mLineNo; }
        }

        protected override void RenderAttributes(HtmlTextWriter writer)
        {
                base.RenderAttributes(writer);
                writer.WriteAttribute("onclick", Page.ClientScript.GetPostBackEventReference(this, ""));
        }

        /// <summary>
        /// The postback argument is ignored, and LineNo alone identifies the selected row.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            RaiseBubbleEvent(
                this,
                new System.Web.UI.WebControls.CommandEventArgs("Select", LineNo));
        }
    }
}
