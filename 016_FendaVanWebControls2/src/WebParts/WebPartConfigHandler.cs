/*
 * Receives a posted web part layout and stores it through WebPartService, keyed by the page value
 * in the query string. GetUrlForPage builds the URL that zone scripts post to.
 */
using System.Web;
using System.Web.SessionState;

namespace FendaVan.WebControls2.WebParts
{
    public class WebPartConfigHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The layout comes from form field c; the handler writes no response body.
            WebPartService.SaveConfig(context.Request.QueryString["page"], context.Request.Form["c"]);
        }

        static string mUrlPrefix;

        internal static string GetUrlForPage(string url)
        {
            // The page key is URL-encoded so that a key such as "~/a.aspx#left" keeps its '#tag'
            // part inside the one query value.
            return UrlPrefix + HttpUtility.UrlEncode(url);
        }

        /// <summary>
        /// Built on first use and then cached in a static field.
        /// </summary>
        static string UrlPrefix
        {
            get
            {
                if (mUrlPrefix != null)
                    return mUrlPrefix;
                mUrlPrefix = AspUtil.ApplicationPath + "WebPartConfigHandler.aspx?page=";
                return mUrlPrefix;
            }
        }
    }
}
