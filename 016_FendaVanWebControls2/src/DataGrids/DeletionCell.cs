/*
 * A narrow table cell holding a confirming "x" link button that raises the grid's delete command
 * with dataIndex as its argument; DeletionColumn passes a row index for a single row and -1 for
 * the header button that clears every row.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.DataGrids
{
    internal sealed class DeletionCell : HtmlTableCell
    {
        public DeletionCell(bool enabled, int dataIndex,string promptString,string toolTip)
        {
            this.Width = "10";
                ConfirmLinkButton button = new ConfirmLinkButton();
                button.Text = "x";
                button.CommandName = DataGrid.DeleteCommandName;
                button.CommandArgument = dataIndex.ToString();
                button.Enabled = enabled;
                button.PromptString = promptString;
                button.ToolTip = toolTip;
                this.Controls.Add(button);
        }
    }
}
