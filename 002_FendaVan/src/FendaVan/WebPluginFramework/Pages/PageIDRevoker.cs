using System.Globalization;
using System.Web;

namespace FendaVan.WebPluginFramework.Pages
{
    /// <summary>
    /// PageIDRevoker.aspx?id=: a page being left (ServerPage's unload script) drops its server-side view state.
    /// </summary>
    sealed class PageIDRevoker : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            ViewStateUtil.Current.Remove(uint.Parse(context.Request.QueryString["id"], CultureInfo.InvariantCulture));
        }
    }
}
