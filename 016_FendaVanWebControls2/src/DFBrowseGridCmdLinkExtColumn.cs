using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// A line of linkbutton
    /// </summary>
    public class DFBrowseGridCmdLinkExtColumn : DFBrowseGridExtColumn
    {
        /// <summary>
        /// The link text
        /// </summary>
        private readonly string mText;

        /// <summary>
        /// On command fired if the link button is clicked on
        /// </summary>
        public event EventHandler<DFBrowseGridItemEventArgs> Command;

        /// <summary>
        /// Constructor of DFBrowseGridCmdLinkExtColumn
        /// </summary>
        /// <param name="text"></param>
        public DFBrowseGridCmdLinkExtColumn(string text)
        {
            // Stored as given; rendered as the text of every link button in this column.
            mText = text;
        }

        /// <summary>
        /// Constructor with specified command handler
        /// </summary>
        /// <param name="text"></param>
        /// <param name="onCommand"></param>
        public DFBrowseGridCmdLinkExtColumn(string text, EventHandler<DFBrowseGridItemEventArgs> onCommand)
            : this(text)
        {
            // The handler is only added to the Command event, so more handlers can still be
            // attached later.
            Command += onCommand;
        }

        /// <summary>
        /// Build cell related to the current data
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        public override void BuildCell(Forks.EnterpriseServices.DataForm.DFDataRow row, HtmlTableCell cell)
        {
            // A new button is built for each row, and the lambda captures that row. A click
            // therefore reports the row the button was rendered for.
            LinkButton button = new LinkButton();
            button.Text = mText;
            button.Command += (p0, p1) => OnCommand(new DFBrowseGridItemEventArgs(row));
            cell.Controls.Add(button);
        }

        /// <summary>
        /// Called when the link button is clicked on
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCommand(DFBrowseGridItemEventArgs e)
        {
            // With no subscribers a click does nothing.
            if (Command != null)
                Command(this, e);
        }
    }
}
