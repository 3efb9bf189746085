/*
 * Describes one external-system link and turns it into a usable URL. GetLinks loads the whole set
 * as a JSON array from a string registered with the IoC factory. Links flagged UnitedLogin are
 * rewritten rather than returning their Url directly.
 */
using System.Web.Script.Serialization;
using Forks.EnterpriseServices.Ioc;
using Forks.Utils;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Quasalia.MainSystem.BL;
using System.Web;

namespace Quasalia.MainSystem
{
    public class ExternalSystemLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string WindowName { get; set; }
        public bool UnitedLogin { get; set; }

        public string GenUrl()
        {
            if (!this.UnitedLogin)
            {
                return this.Url;
            }
            else
            {
                // A united-login link points at a local R.aspx page carrying the URL-encoded link
                // Name, not at the external Url.
                var t = AspUtil.ToGlobal("~/R.aspx?UnitedLogin=" + HttpUtility.UrlEncode(this.Name));
                return t;
            }
        }

        public static ExternalSystemLink[] GetLinks()
        {
            // With the feature flag off, callers get an empty array rather than null, and the
            // configured JSON is never read.
            if (!FeatureUtil.Enabled("MainSystem.0007"))
            {
                return new ExternalSystemLink[0];
            }
            string str = IocFactory.Create<string>("ExternalSystemLinks");
            var links = new JavaScriptSerializer().Deserialize<ExternalSystemLink[]>(str);
            return links;
        }

        internal static string GetUrl(ExternalSystemLink link)
        {
            if (!link.UnitedLogin)
            {
                return link.Url;
            }
            string username = BLContext.User.Name;
            // Parameters are appended in this order: source, the current user name, then a code
            // that UnitedAuthBL gets or generates for this Url and user name pair.
            string url = AspUtil.AddParamToUrl(link.Url, "source", "QUASALIA");
            url = AspUtil.AddParamToUrl(url, "username", username);
            url = AspUtil.AddParamToUrl(url, "code", GetOrGenCode(link.Url, username));
            return url;
        }

        private static string GetOrGenCode(string url, string username)
        {
            return UnitedAuthBL.Instance.GetOrGenCode(url, username);
        }
    }
}
