/*
 * HeaderWriter builds an HTTP/1.0 request head as text. RemoteBLCallbackAdapter turns the
 * completion of a queued message into a call on a new IRemoteBLCallback of type T. It first sets
 * up a fresh BL context and the message's user, then calls OnSuccess or OnFail depending on
 * whether the message carries an error.
 */
using System.Text;
using Forks.EnterpriseServices.Messaging;

namespace FendaVan.WebPluginFramework.Messaging
{
    internal sealed class HeaderWriter
    {
        const string CRLF = "\r\n";

        readonly StringBuilder sb = new StringBuilder();

        public void WriteRequestLine(string method, string url)
        {
            sb.Append(method);
            sb.Append(' ');
            sb.Append(url);
            sb.Append(" HTTP/1.0\r\n");
        }

        public void WriteHeader(string name, string value)
        {
            sb.Append(name);
            sb.Append(": ");
            sb.Append(value);
            sb.Append(CRLF);
        }

        public override string ToString()
        {
            return sb.ToString();
        }

        /// <summary>
        /// Adds the blank line that ends the header block and encodes the result as UTF-8. For
        /// example, "GET /a HTTP/1.0\r\nHost: h\r\n\r\n". Each further call appends another CRLF.
        /// </summary>
        public byte[] EndWrite()
        {
            sb.Append(CRLF);

            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }

	internal sealed class RemoteBLCallbackAdapter<T> : IQueueMessageCallback where T : IRemoteBLCallback, new()
	{
		public void OnSent(Message msg)
		{
			// The callback gets its own context and user. The message's UserID must parse as a
			// Guid so the cache can look up that tag.
			BLContext.Current = new BLContextImpl();
			BLContext.User = Wpf.UsersCache.GetByTag(new System.Guid(msg.UserID));
			
			if (msg.Error == null)
			{
				new T().OnSuccess(msg.Space);
			}
			else
			{
				new T().OnFail(msg.Space, msg.Error);
			}
		}

		public void OnTransportError(Message msg, System.Exception e, ref bool ignore)
		{
		}
	}
}
