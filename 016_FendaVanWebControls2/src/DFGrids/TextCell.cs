/*
 * Describes one table cell of text and turns it into an HtmlTableCell, using td unless another tag
 * is given. Without a LinkUrl the text becomes the cell's inner text. With one, the text goes into
 * an anchor whose click calls the page script OpenFullScreen with the URL plus value and objid
 * parameters.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace FendaVan.WebControls2.DFGrids
{
    [Serializable]
    class TextCell : ICell
    {
        //构造
        public TextCell(string text)
            :this(text, "td")
        {
        }

        public TextCell(string text, string tag)
        {
            mText = text;
            mTag = tag;
            Visible = true;
        }

        #region 属性

        public bool Visible { get; set; }

        public string Align { get; set; }

        public string Width { get; set; }

        public bool TextIsHtml
        {
            // Links are made only when LinkUrl is non-empty; GetLinkParamValue is then invoked in
            // every case and must be set.
            get { return !string.IsNullOrEmpty(LinkUrl); }
        }
        /// <summary>
        /// 打开窗口Url
        /// </summary>
        public string LinkUrl { get; set; }

        /// <summary>
        /// 获取参数
        /// </summary>
        public Func<string> GetLinkParamValue { get; set; }

        #endregion


        protected string mText;
        private readonly string mTag;

        public HtmlTableCell CreateControl()
        {
            HtmlTableCell cell = new HtmlTableCell(mTag)
            {
                Visible = this.Visible,
            };

            if (TextIsHtml)
            {
                string link = AspUtil.AddParamToUrl(LinkUrl, "value", System.Web.HttpUtility.UrlEncode(GetLinkParamValue()));
                // The objid value is a script fragment: inside the single-quoted OpenFullScreen
                // argument built below, its quotes and plus signs append the value of the
                // _DetailLinkParam element at click time.
                link = AspUtil.AddParamToUrl(link, "objid", "' + document.all._DetailLinkParam.value + '");

                HtmlGenericControl htmllink = new HtmlGenericControl("A");
                htmllink.Attributes.Add("href", "#");
                htmllink.Attributes.Add("onclick", string.Format("OpenFullScreen('{0}')", link));
                htmllink.InnerText = mText;
                cell.Controls.Add(htmllink);
            }
            else
                cell.InnerText = mText;


            // Align and Width are applied only when non-empty, otherwise the cell keeps its
            // defaults.
            if (!string.IsNullOrEmpty(Align))
                cell.Align = Align;
            if (!string.IsNullOrEmpty(Width))
                cell.Width = Width;
            return cell;
        }
    }
}
