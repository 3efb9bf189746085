using System;
using System.Web;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// A link that will be called via redirect and with some parameter added in query string
    /// </summary>
    public class DFBrowseGridRedirectLinkColumn : DFBrowseGridExtColumn
    {
        /// <summary>
        /// Written into the anchor as raw markup, not encoded.
        /// </summary>
        private readonly string mText;
        private readonly string mRedirectPage;
        private readonly bool mNewWindow;

        /// <summary>
        /// Functional delegate that control the visibility of the link
        /// </summary>
        public Func<DFDataRow, bool> IfVisible;

        /// <summary>
        /// Constructor of DFBrowseGridRedirectLinkColumn
        /// </summary>
        /// <param name="text"></param>
        /// <param name="redirectPage"></param>
        public DFBrowseGridRedirectLinkColumn(string text, string redirectPage)
            :this(text, redirectPage, false)
        {
        }

        /// <summary>
        /// Constructor of DFBrowseGridRedirectLinkColumn
        /// </summary>
        /// <param name="text"></param>
        /// <param name="redirectPage"></param>
        /// <param name="newWindow"></param>
        public DFBrowseGridRedirectLinkColumn(string text, string redirectPage, bool newWindow)
        {
            // Both checks fail early so that a null never reaches the link built at render time.
            PCheck.IsNotNullA(text, "text");
            PCheck.IsNotNullA(redirectPage, "redirectPage");
            mText = text;
            mNewWindow = newWindow;
            mRedirectPage = redirectPage;
        }

        /// <summary>
        /// Get called every time the grid is renederd
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        public override void BuildCell(DFDataRow row, HtmlTableCell cell)
        {
            if (IfVisible == null || IfVisible(row))
            {
                // The row's first value is appended directly to the page prefix, so the prefix
                // should end with the parameter name and "=".
                string link = mRedirectPage + row[0];
                // A timestamp is added so each rendered link has a different URL.
                link = AspUtil.AddTimeStampToUrl(link);
                string html;
                if(mNewWindow)
                {
                    // The link is JavaScript-encoded first because it sits inside a quoted script
                    // argument. It is then attribute-encoded because that script sits inside the
                    // onclick attribute.
                    html = @"<a href='#' onclick=""OpenFullScreen('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(link)) + @"')"">" + mText + @"</a>";
                }
                else
                    html = @"<a href=""" + HttpUtility.HtmlAttributeEncode(link) + @""">" + mText + "</a>";

                // A literal is used because the anchor markup is built as a string rather than as
                // a control.
                cell.Controls.Add(new LiteralControl(html));
            }
        }
    }
}
