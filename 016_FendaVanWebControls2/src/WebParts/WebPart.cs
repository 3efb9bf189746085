/*
 * Wraps one child control in a captioned div for a web part zone. The caption goes into a _caption
 * attribute, and the child renders inside an inner div after an empty table row.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.WebParts
{
    internal sealed class WebPart : Control, INamingContainer
    {
        readonly string mCaption;

        /// <summary>
        /// The child is added at construction, so it joins the control tree together with the part.
        /// </summary>
        public WebPart(string caption, Control child)
        {
            mCaption = caption;
            Controls.Add(child);
        }

        public string Caption
        {
            get
            {
                return mCaption;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div _caption='");
            writer.Write(Caption);
            writer.Write("'><table width='100%' cellspacing='0' cellpadding='0'><tr>");
            writer.Write("</tr></table><div>");
            base.Render(writer);
            writer.Write("</div></div>");
        }
    }
}
