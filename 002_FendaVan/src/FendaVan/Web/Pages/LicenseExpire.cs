using System.Web;

namespace FendaVan.Web.Pages
{
    /// <summary>
    /// Served instead of a page that the licence does not cover (LicenseMan.RequestUrl).
    /// </summary>
    sealed class LicenseExpire : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.StatusCode = 403;
            context.Response.ContentType = "text/html";
            context.Response.Write("<html><body><h1>授权已过期，或者授权不包含此功能</h1></body></html>");
        }
    }
}
