/*
 * Table cell, rendered as th or td according to tagName, that holds one LinkButton. Clicking the
 * button bubbles a CommandEventArgs with the given name and argument up from the cell.
 */
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.DFGrids
{
    internal sealed class LinkButtonCell : HtmlTableCell
    {
        public LinkButtonCell(string commandName, string argument, string text, string tagName)
            : base(tagName)
        {
            LinkButton linkButton = new LinkButton { Text = text };
            linkButton.Click += delegate { RaiseBubbleEvent(this, new CommandEventArgs(commandName, argument)); };
            this.Controls.Add(linkButton);
        }
    }
}
