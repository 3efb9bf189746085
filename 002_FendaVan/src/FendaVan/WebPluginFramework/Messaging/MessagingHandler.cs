/*
 * HTTP handler that passes each request to an HttpServerPoint built over the context and
 * Wpf.MessageDispatch. Any exception is logged in full and then rethrown, so ASP.NET still sees
 * the failure.
 */
using System.Web;
using Forks.EnterpriseServices.Messaging;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.Messaging
{
    internal sealed class MessagingHandler: IHttpHandler
    {
        private readonly static Logger mLog = new Logger("MessagingHandler");

        /// <summary>
        /// One instance may serve many requests; the handler holds no state of its own apart from
        /// the static logger.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                new HttpServerPoint(new MessageHttpRequest(context), Wpf.MessageDispatch).Process();
            }catch(System.Exception ex)
            {
                mLog.Error(ex.ToString());
                throw;
            }
        }
    }
}
