/*
 * Renders a bare HTML page stating that the system has been shut down, followed by the reason from
 * Wpf.LockDown inside a pre block.
 */
using System.Web.UI;

namespace FendaVan.Web.Pages
{
    sealed class LockDownInfoPage : Page
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<html><body><h1>系统因为下述原因被关闭</h1><pre>");
            writer.Write(WebPluginFramework.Wpf.LockDown);
            writer.Write("</pre></body></html>");
        }
    }
}
