/*
 * Small ASP.NET controls that emit markup carrying jQuery Mobile data attributes: a button
 * element, a horizontal control group and a link shown as a button.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.JQueryMobile
{
    public class JQueryMobileButton : WebControl
    {
        public JQueryMobileButton()
            : base("button")
        {
        }

        public string Text { get; set; }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            base.RenderChildren(writer);
            // Text is written after any child controls and is not HTML-encoded.
            writer.Write(Text);
        }
    }

    public class JQueryMobileControlGroup : Panel
    {
        public JQueryMobileControlGroup()
        {
            Attributes["data-role"] = "controlgroup";
            Attributes["data-type"] = "horizontal";
        }
    }

    public class JQueryMobileButtonLink : HyperLink
    {
        public JQueryMobileButtonLink()
        {
            Attributes["data-role"] = "button";
        }
    }
}
