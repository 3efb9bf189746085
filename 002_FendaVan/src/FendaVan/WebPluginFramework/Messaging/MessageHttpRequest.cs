/*
 * Adapts an ASP.NET HttpContext to the messaging library's IHttpRequest: it reads from the request
 * body, writes to the response body, and when it is built it sets the response to UTF-8 text/xml
 * before anything is written.
 */
using System.IO;
using System.Text;
using System.Web;
using Forks.EnterpriseServices.Messaging;

namespace FendaVan.WebPluginFramework.Messaging
{
    internal sealed class MessageHttpRequest : IHttpRequest
    {
        readonly HttpContext mContext;

        public MessageHttpRequest(HttpContext context)
        {
            mContext = context;
            mContext.Response.ContentEncoding = Encoding.UTF8;
            mContext.Response.ContentType = "text/xml"; ;
        }

        #region IHttpRequest Members

        public Stream GetRequestStream()
        {
            return mContext.Request.InputStream;
        }

        public Stream GetResponseStream()
        {
            return mContext.Response.OutputStream;
        }

        #endregion
    }
}
