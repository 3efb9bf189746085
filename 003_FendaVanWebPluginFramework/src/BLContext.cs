/*
 * Supplies the client IP and client software for the current business-logic call. A value set
 * explicitly wins. Otherwise each value is read from the current HTTP request, or is "N/A" outside
 * a request. BLContextImpl adds a settable User to these two properties and implements IBLContext.
 */
using System.Web;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    public abstract class BLContextBase
    {
        private string mClientIP;
        public string ClientIP
        {
            get
            {
                // The fallback is read fresh on every get while the field is null. Once a value is
                // set, the request is no longer consulted.
                return mClientIP ?? CurrentClientAddress;
            }
            set
            {
                PCheck.IsNotNull(value);
                mClientIP = value;
            }
        }
        private static string CurrentClientAddress
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                    return "N/A";

                var request = context.Request;
                // Header order decides precedence: X-Wpf-Client-Address first, then X-Forward-For,
                // then the connection's own address. A header value is returned exactly as sent,
                // without parsing.
                return request.Headers["X-Wpf-Client-Address"] ??
                       request.Headers["X-Forward-For"] ??
                       request.UserHostAddress;
            }
        }

        private string mClientSoftware;
        public string ClientSoftware
        {
            get
            {
                return mClientSoftware ?? CurrentClientSoftware;
            }
            set
            {
                PCheck.IsNotNull(value);
                mClientSoftware = value;
            }
        }

        private static string CurrentClientSoftware
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                    return "N/A";

                var browser = context.Request.Browser.Browser;
                // When browser detection yields Unknown, the raw User-Agent header is used
                // instead. Unknown is kept only if that header is absent.
                if (browser == "Unknown")
                {
                    var request = context.Request;
                    browser = request.Headers["User-Agent"] ??
                              browser;
                }

                return browser;
            }
        }
    }

    internal sealed class BLContextImpl : BLContextBase, IBLContext
    {
        public WpfUser User { get; set; }
    }
}
