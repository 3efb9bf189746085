// Stand-in for the Forks message routing (Forks.EnterpriseServices.Messaging): the switch, the dispatch and their end points.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Forks.EnterpriseServices.Messaging {

    /// <summary>Where a system's messages go; the path is the whole "/{alias}/{command}".</summary>
    public interface IEndPoint {
        Message Send(string path, Message msg);
    }

    public interface IHttpClient { }

    public class HttpClient : IHttpClient { }

    public static class EndPoint {

        /// <summary>The dispatch of this application.</summary>
        public static IEndPoint Local(Dispatch dispatch) {
            return new LocalEndPoint(dispatch);
        }

        public static IEndPoint Http(string url, IHttpClient client) {
            return new HttpEndPoint(url);
        }

        /// <summary>
        /// Runs the message on a pool thread, as another system would: the caller's thread context stays as it is, and
        /// the handler works on a copy of the space, which comes back as the answer's.
        /// </summary>
        private sealed class LocalEndPoint : IEndPoint {

            private readonly Dispatch mDispatch;

            public LocalEndPoint(Dispatch dispatch) {
                mDispatch = dispatch;
            }

            public Message Send(string path, Message msg) {
                var space = new DomainSpace();
                space.CopyFrom(msg.Space);
                var copy = new Message(msg.ID, space, msg.UserID) { Sender = msg.Sender };
                return Task.Run(() => mDispatch.Process(path, copy)).Result;
            }
        }

        private sealed class HttpEndPoint : IEndPoint {

            private readonly string mUrl;

            public HttpEndPoint(string url) {
                mUrl = url;
            }

            public Message Send(string path, Message msg) {
                throw new NotImplementedException("messages over HTTP (" + mUrl + ") come with the systems beside MainSystem");
            }
        }
    }

    /// <summary>Sends each message to the end point of its path's system ("/{alias}/..."), or of the default system.</summary>
    public class Switch {

        private readonly ConcurrentDictionary<string, IEndPoint> mEndPoints = new ConcurrentDictionary<string, IEndPoint>(StringComparer.OrdinalIgnoreCase);
        private string mDefaultAlias;

        public Switch(ISwitchService service) {
        }

        internal string SelfAlias { get; private set; }

        public Message Send(string path, Message msg) {
            IEndPoint endPoint;
            if (!mEndPoints.TryGetValue(Alias(path), out endPoint) && (mDefaultAlias == null || !mEndPoints.TryGetValue(mDefaultAlias, out endPoint))) {
                throw new InvalidOperationException("no end point for '" + path + "'");
            }
            return endPoint.Send(path, msg);
        }

        public void QueueSend(string path, Message msg) {
            QueueSend(path, msg, null);
        }

        public void QueueSend(string path, Message msg, Type callbackType) {
            throw new NotImplementedException("queued messages come with the issue that queues a remote BL call");
        }

        public void UpdateEndPoint(string alias, IEndPoint endPoint) {
            mEndPoints[alias] = endPoint;
        }

        public void SetSelfAlias(string alias) {
            SelfAlias = alias;
        }

        public void SetDefaultAlias(string alias) {
            mDefaultAlias = alias;
        }

        internal static string Alias(string path) {
            var end = path.IndexOf('/', 1);
            if (!path.StartsWith("/") || end < 0) throw new ArgumentException("a message path is /{system}/{command}: " + path);
            return path.Substring(1, end - 1);
        }
    }

    /// <summary>
    /// Hands each message to the handler registered for its command (the path without "/{alias}"). With a switch, a
    /// message for a system other than the switch's own goes on through it. A failure comes back as the message's Error.
    /// </summary>
    public class Dispatch {

        private readonly ConcurrentDictionary<string, IHandler> mHandlers = new ConcurrentDictionary<string, IHandler>(StringComparer.OrdinalIgnoreCase);
        private readonly Switch mSwitch;

        public Dispatch(IDispatchService service) {
        }

        public Dispatch(IDispatchService service, Switch sw) {
            mSwitch = sw;
        }

        protected virtual void BeforeProcess(Message msg) { }

        public void Register(string path, IHandler handler) {
            if (!mHandlers.TryAdd(path, handler)) throw new ArgumentException("'" + path + "' has a handler already");
        }

        internal Message Process(string path, Message msg) {
            var alias = Switch.Alias(path);
            if (mSwitch != null && mSwitch.SelfAlias != null && !string.Equals(alias, mSwitch.SelfAlias, StringComparison.OrdinalIgnoreCase)) {
                return mSwitch.Send(path, msg);
            }
            try {
                IHandler handler;
                if (!mHandlers.TryGetValue(path.Substring(alias.Length + 1), out handler)) throw new InvalidOperationException("no handler for '" + path + "'");
                BeforeProcess(msg);
                return handler.Handle(msg);
            } catch (Exception e) {
                msg.Error = new Error { Message = e.Message, ExceptionType = e.GetType().FullName, StackTrace = e.ToString() };
                return msg;
            }
        }
    }
}
