/*
 * A band that shows one piece of text in a full-width div, styled with CSS built from its Font and
 * alignment. The text is fixed at construction, while Align can change until rendering.
 */
using System.Text;
using Forks.Drawing;
using System.Web;
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 基础报表中的文本Band
    /// </summary>
    public class TextBand : Band
    {
        private readonly string mText;
        private TextAlignMode mAlign;

        /// <summary>
        /// 初始化一个新的TextBand实例
        /// </summary>
        /// <param name="text">字符串</param>
        public TextBand(string text)
            : this(text, Font.Empty, TextAlignMode.Auto)
        {
        }

        /// <summary>
        /// 初始化一个新的TextBand实例
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="font">字型</param>
        /// <param name="align">对齐方式</param>
        public TextBand(string text, Font font, TextAlignMode align)
        {
            mText = text;
            Font = font;
            mAlign = align;
        }

        /// <summary>
        /// 获得或设置当前文本的对齐方式
        /// </summary>
        public TextAlignMode Align
        {
            get
            {
                return mAlign;
            }
            set
            {
                mAlign = value;
            }
        }

        /// <summary>
        /// 获得当前TextBand的字符串
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }
        }

        internal override Control CreateControls(BillReport report)
        {
            // The text is HTML-encoded, and an empty result becomes &nbsp; so the div still takes
            // up a line.
            string str = HttpUtility.HtmlEncode(mText);
            if (str.Length == 0)
                str = "&nbsp;";
            return new LiteralControl("<div style=\"width:100%;" + BuildCssStyle() + "\">" + str + "</div>");
        }

        private string BuildCssStyle()
        {
            // Font declarations come before alignment. For example, a bold font with Center gives
            // "font-weight:bold;text-align:center;".
            StringBuilder sb = new StringBuilder();
            FontUtil.BuildCss(Font, sb);
            new TextAlignStyle(Align).Build(sb);
            return sb.ToString();
        }
    }
}
