/*
 * Holds an HTML string and emits it as-is in a LiteralControl, with no encoding, so the markup
 * reaches the page unchanged.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 能够直接显示Html代码的Band
    /// </summary>
    public class HtmlBand : Band
    {
        private readonly string mHtml;
        
        public HtmlBand(string html)
        {
            mHtml = html;
        }

        public string Html
        {
            get
            {
                return mHtml;
            }
        }

        internal override Control CreateControls(BillReport report)
        {
            return new LiteralControl(mHtml);
        }
    }

}
