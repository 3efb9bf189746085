/*
 * Hooks the ASP.NET request pipeline for the plugin framework. A counter shared by every module
 * instance starts the framework when the first BeginRequest raises it to one, and shuts the
 * framework down when a Dispose brings it back to zero. During authentication, listed paths bypass
 * login. When a lock-down message is set, other requests are sent to the lock-down page. Otherwise
 * a user is attached from the EasyAuth cookie. Static delegates let other code take over
 * authentication or add end-of-request and post-handler work.
 */
using System;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    public sealed class WpfHttpModule : IHttpModule
    {
        /// <summary>
        /// Static, so all module instances share it; it changes only through Interlocked, so
        /// concurrent requests and disposals see one consistent count.
        /// </summary>
        private static int mInitCounter;
        /// <summary>
        /// A non-null AuthenciateRequest replaces the built-in authentication completely; the other
        /// two are only forwarded to when set.
        /// </summary>
        internal static EventHandler AuthenciateRequest, EndReuqest,PostRequestHandlerExecute;
        private static readonly Logger mLog = new Logger("WpfHttpModule");

        public void Dispose()
        {
            if (Interlocked.Decrement(ref mInitCounter) == 0)
            {
                Wpf.ShutDown();
            }
        }

        private static void OnAuthenciateRequest(object sender, EventArgs e)
        {
            // The return below means a hook also takes over the skip list, the lock-down check and
            // the cookie handling.
            if (AuthenciateRequest != null)
            {
                AuthenciateRequest.Invoke(sender, e);
                return;
            }
            var app = (HttpApplication)sender;

            HttpRequest request = app.Request;

            if (IsNoNeedLogin(request.Url))
            {
                app.Context.SkipAuthorization = true;
                return;
            }

            // Lock-down is checked after the skip list, and LockDownInfoPage.aspx is on that list,
            // so the transfer target itself is not transferred again.
            if (Wpf.LockDown != null)
            {
                app.Server.Transfer("~/LockDownInfoPage.aspx", false);
            }
            try
            {
                var authCookie = request.Cookies["EasyAuth"];
                // No user is attached until initialization has finished; earlier requests continue
                // without one.
                if (authCookie != null && Wpf.Inited)
                {
                    BLContext.Current = new BLContextImpl();
                    // The cookie value must parse as a Guid; a malformed value throws here, is
                    // only logged, and no user gets assigned.
                    var user = Wpf.UsersCache.GetByTag(new Guid(authCookie.Value));
                    BLContext.User = user;
                    app.Context.User = user;
                }
            }
            catch (Exception ex)
            {
                mLog.Error("Error when attach user. request url: " + request.Url + "\n" + ex);
            }
        }

        /// <summary>
        /// Entries are matched as path suffixes, so ".svc" covers every service file and each page
        /// name applies in any folder.
        /// </summary>
        private static readonly string[] NoNeedLoginPages = new[]
                                                                {
                                                                    "/PageIDRevoker.aspx", "/TSWebResource.aspx","/WebResource.aspx","/MessagingHandler.aspx",".svc","/Rest.aspx","/LockDownInfoPage.aspx"
                                                                };

        private static bool IsNoNeedLogin(Uri url)
        {
            var localPath = url.LocalPath;
            // Example: "/app/Api/Orders.SVC" ends with ".svc" when case is ignored, so it returns
            // true.
            return NoNeedLoginPages.Any(x => localPath.EndsWith(x, StringComparison.OrdinalIgnoreCase));
        }

        private static void OnEndRequest(object sender, EventArgs e)
        {
            if (EndReuqest != null)
            {
                EndReuqest.Invoke(sender, e);
            }
        }

        private static void OnBeginRequest(object sender, EventArgs e)
        {
            // Mono names the charset of an answer only when it is set: the pages are written in UTF-8 (Web.config).
            var response = ((HttpApplication)sender).Response;
            response.Charset = response.ContentEncoding.WebName;
            // Only the request that lifts the shared counter from zero to one runs initialization,
            // using the application's physical folder.
            if (Interlocked.Increment(ref mInitCounter) == 1)
            {
                var app = (HttpApplication)sender;
                WpfWebHost.Init(app.Request.PhysicalApplicationPath);
            }
        }

        private static void OnError(object sender, EventArgs e)
        {
            var app = (HttpApplication)sender;
            mLog.Error("Unhandled Exception: " + app.Server.GetLastError() + "\n" + app.Request.Url + "\n" + app.Request.HttpMethod);
        }

        #region IHttpModule Members

        public void Init(HttpApplication app)
        {
            app.AuthenticateRequest += OnAuthenciateRequest;
            app.PostRequestHandlerExecute += OnPostRequestHandlerExecute;
            app.EndRequest += OnEndRequest;
            app.BeginRequest += OnBeginRequest;
            app.Error += OnError;
        }

        private void OnPostRequestHandlerExecute(object sender, EventArgs e)
        {
            if (PostRequestHandlerExecute != null)
            {
                PostRequestHandlerExecute.Invoke(sender, e);
            }
        }

        #endregion
    }
}
