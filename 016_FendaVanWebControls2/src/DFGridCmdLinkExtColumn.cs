/*
 * Extension column that puts one LinkButton in each detail cell. For every row, BuildCell first
 * raises BeforeRender, then creates the link with the fixed Text and the current Enabled flag. It
 * wires the link's Command event to raise this column's Command with the same row object. When
 * ConfirmEnabled is set, it also adds a client-side confirm built from PromptString.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public class DFGridCmdLinkExtColumn : DFGridExtColumn
    {
        public DFGridCmdLinkExtColumn(string text)
        {
            mText = text;
        }
        private readonly string mText;

        public string Text
        {
            get { return mText; }
        }

        private bool mEnabled = true;
        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled= value; }
        }

        public override string HeaderText
        {
            get
            {
                // The fallback caption is written back into the base value, so later reads see it
                // as already set.
                if (string.IsNullOrEmpty(base.HeaderText))
                    base.HeaderText = "未命名";
                return base.HeaderText;
            }
        }


        public override void BuildCell(object rowData, HtmlTableCell cell)
        {
            OnBeforeRender(new DFGridItemEventArgs(rowData));
            var link = new LinkButton();            
            // Pressing Enter while the link has focus makes the browser click it.
            link.Attributes["onkeydown"] = "if(event.keyCode == 13){this.click();}";
            link.Text = Text;
            link.Enabled = Enabled;
            // The anonymous handler captures rowData, so each link reports the row it was built
            // for.
            link.Command += delegate { OnCommand(new DFGridItemEventArgs(rowData)); };
            if (ConfirmEnabled)
            {
                // Returning false from the confirm cancels the postback, so Command is raised only
                // when the user accepts.
                link.OnClientClick = String.Format("return window.confirm('{0}');\r\n", PromptString);
            }
            cell.Controls.Add(link);
        }

        public event EventHandler<DFGridItemEventArgs> Command;

        private void OnCommand(DFGridItemEventArgs e)
        {
            if (Command != null) Command(this, e);
        }

        public event EventHandler<DFGridItemEventArgs> BeforeRender;
        private void OnBeforeRender(DFGridItemEventArgs e)
        {
            if (BeforeRender != null) BeforeRender(this, e);
        }

        private bool confirmEnabled = false;
        public bool ConfirmEnabled
        {
            get { return confirmEnabled; }
            set { confirmEnabled = value; }
        }

        private string promptString;
        public string PromptString
        {
            get { return promptString; }
            set { promptString = value; }
        }
    }
}
