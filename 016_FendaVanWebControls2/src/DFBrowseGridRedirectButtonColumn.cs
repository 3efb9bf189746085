using System;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 按钮以重定向方式连到指定网页<br/>
    /// Redirect page is determined by the constructor parameter redirectPage. The page MUST take the param in
    /// QueryString format, and the name of the param must be "id" <br/>
    /// There are some features that will let you customize the buttons:
    /// <br/>
    /// IfVisible: Determine if a button is visible or not, should be set before DataBind()
    /// <br/>
    /// Button width: Contructor parameter btWidth sets the width in %
    /// <br/>
    /// For example, the following statement will create a column, button3 will be visible when the corresponding record's proper
    /// -ty IsDeleted is false, button width is 10%:
    /// <br/>
    /// DFBrowseGridRedirectButtonColumn button3 = new DFBrowseGridRedirectButtonColumn("Name3", "grideditor.aspx?id=", false, Unit.Percentage(10));
    /// <br/>
    /// button3.IfVisible = (m) => !m.GetResultBool("IsDeleted");
    /// </summary>
    public class DFBrowseGridRedirectButtonColumn : DFBrowseGridExtColumn
    {
        /// <summary>
        /// Shown as the button caption.
        /// </summary>
        private readonly string mText;
        /// <summary>
        /// The row's first value is appended to this as is, so it should end with a query parameter
        /// such as "id=".
        /// </summary>
        private readonly string mRedirectPage;
        private readonly bool mNewWindow;
        /// <summary>
        /// Unit.Empty, from the shorter constructors, leaves the button at its default width.
        /// </summary>
        private readonly Unit mWidth;

        /// <summary>
        /// Functional delegate that control the visibility of the button
        /// </summary>
        public Func<DFDataRow, bool> IfVisible;

        /// <summary>
        /// Constructor of DFBrowseGridRedirectButtonColumn that initialises the control
        /// </summary>
        /// <param name="text"></param>
        /// <param name="redirectPage"></param>
        public DFBrowseGridRedirectButtonColumn(string text, string redirectPage)
            : this(text, redirectPage, false)
        {
        }

        /// <summary>
        /// Constructor of DFBrowseGridRedirectButtonColumn that initialises the control
        /// </summary>
        /// <param name="text"></param>
        /// <param name="redirectPage"></param>
        /// <param name="newWindow"></param>
        public DFBrowseGridRedirectButtonColumn(string text, string redirectPage, bool newWindow)
            :this(text, redirectPage, newWindow, Unit.Empty)
        {
        }

        /// <summary>
        /// Constructor of DFBrowseGridRedirectButtonColumn that initialises the control
        /// </summary>
        /// <param name="text"></param>
        /// <param name="redirectPage"></param>
        /// <param name="newWindow"></param>
        /// <param name="btWidth"></param>
        public DFBrowseGridRedirectButtonColumn(string text, string redirectPage, bool newWindow, Unit btWidth)
        {
            mText = text;
            mNewWindow = newWindow;
            mRedirectPage = redirectPage;
            mWidth = btWidth;
        }

        /// <summary>
        /// Get called every time the grid is renederd
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        public override void BuildCell(DFDataRow row, HtmlTableCell cell)
        {
            // A null IfVisible shows the button on every row. Otherwise the cell is left empty
            // when the delegate returns false.
            if (IfVisible == null || IfVisible(row))
            {
                // Example: redirectPage "grideditor.aspx?id=" with row[0] 42 gives
                // "grideditor.aspx?id=42".
                var redBut = new RedirectTSButton(mText, mRedirectPage + row[0], mNewWindow);
                redBut.Width = mWidth;
                cell.Controls.Add(redBut);
            }
        }
    }
}
