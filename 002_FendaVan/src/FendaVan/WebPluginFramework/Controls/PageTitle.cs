/*
 * Renders a title inside a div with class pagetitle.
 */
using System.Web.UI;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Controls
{
    public class PageTitle : SimpleControl
    {
        public PageTitle() { }

        public PageTitle(string title)
        {
            Title = title;
        }

        public string Title
        {
            // Falls back to the page's own Title when none is stored. For example, new PageTitle()
            // on a page titled "Orders" renders "Orders".
            get { return (string)this.ViewState["Title"] ?? this.Page.Title; }
            set { this.ViewState["Title"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class='pagetitle'>");
            writer.Write(Title);
            writer.Write("</div>");
        }
    }
}
