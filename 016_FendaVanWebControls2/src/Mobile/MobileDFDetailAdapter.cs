/*
 * Renders one field of a data item as a detail cell. The adapter turns the field into display text
 * and, when LinkUrl is set, builds a link cell from it. Otherwise it builds a plain text cell. The
 * nested HyperLinkCell writes the anchor markup when the grid asks for the HTML cell.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    [Serializable]
    public class MobileDFDetailAdapter : IColumnAdapter {
        public string Name { get; private set; }
        public string LinkUrl { get; set; }
        public string FormatString { get; set; }


        public MobileDFDetailAdapter(string name) {
            Name = name;
        }

        #region IColumnAdapter Members

        public ICell CreateCell(GridContext context) {
            IDFField field = context.DFInfo.Fields[Name];
            string display = Util.EToDisplayString(field, context.Data, null);
            string link = string.Empty;
            // LinkUrl is a format pattern filled with the raw display text, before FormatString is
            // applied. For example, "Item.aspx?id={0}" with display "7" becomes "Item.aspx?id=7",
            // and the result is then passed through AspUtil.AddTimeStampToUrl.
            if (!string.IsNullOrEmpty(LinkUrl)) {
                link = AspUtil.AddTimeStampToUrl(string.Format(LinkUrl, display));
            }

            // FormatString changes only the visible text and leaves the link target as it is.
            if (!string.IsNullOrEmpty(FormatString)) {
                display = string.Format(FormatString, display);
            }

            if (string.IsNullOrEmpty(LinkUrl)) {
                return new TextCell(display, "td");
            }

            return new HyperLinkCell(display, link);
        }

        #endregion

        #region Nested type: HyperLinkCell

        private class HyperLinkCell : ICell {
            public string mText;
            public string mLinkUrl;


            public HyperLinkCell(string text, string linkUrl) {
                mText = text;
                mLinkUrl = linkUrl;
            }

            #region ICell Members

            public HtmlTableCell CreateControl() {
                var result = new HtmlTableCell();
                // The href is attribute-encoded and the text is HTML-encoded, so markup characters
                // in field values appear as text in the anchor.
                result.EAddLiteral(string.Format("<a href=\"{0}\">{1}</a>",
                                                 HttpUtility.HtmlAttributeEncode(mLinkUrl),
                                                 HttpUtility.HtmlEncode(mText)));
                return result;
            }

            #endregion
        }

        #endregion
    }
}
