// Stand-in for the Forks message routing (Forks.EnterpriseServices.Messaging): the switch, the dispatch, their end points and the HTTP transport.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Forks.EnterpriseServices.DFXaml2;

namespace Forks.EnterpriseServices.Messaging {

    /// <summary>Where a system's messages go; the path is the whole "/{alias}/{command}".</summary>
    public interface IEndPoint {
        Message Send(string path, Message msg);
    }

    /// <summary>Posts a message's bytes to a system's MessagingHandler.aspx and gives the answer's.</summary>
    public interface IHttpClient {
        byte[] Post(string url, byte[] body);
    }

    public class HttpClient : IHttpClient {

        public byte[] Post(string url, byte[] body) {
            using (var client = new WebClient()) {
                client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                return client.UploadData(url, "POST", body);
            }
        }
    }

    /// <summary>The HTTP exchange that HttpServerPoint reads a message from and writes the answer to.</summary>
    public interface IHttpRequest {
        Stream GetRequestStream();
        Stream GetResponseStream();
    }

    /// <summary>The receiving end of the HTTP end point: hands the posted message to the dispatch and writes back its answer.</summary>
    public class HttpServerPoint {

        private readonly IHttpRequest mRequest;
        private readonly Dispatch mDispatch;

        public HttpServerPoint(IHttpRequest request, Dispatch dispatch) {
            mRequest = request;
            mDispatch = dispatch;
        }

        public void Process() {
            var e = XElement.Load(mRequest.GetRequestStream());
            var answer = mDispatch.Process((string)e.Attribute("Path"), EndPoint.FromXml(e));
            EndPoint.ToXml(answer, null).Save(mRequest.GetResponseStream());
        }
    }

    public static class EndPoint {

        /// <summary>The dispatch of this application.</summary>
        public static IEndPoint Local(Dispatch dispatch) {
            return new LocalEndPoint(dispatch);
        }

        public static IEndPoint Http(string url, IHttpClient client) {
            return new HttpEndPoint(url, client);
        }

        /// <summary>A message on the wire: its path, ids, sender and error as attributes, its space as DFXaml.</summary>
        internal static XElement ToXml(Message msg, string path) {
            var e = new XElement("Message", new XAttribute("ID", msg.ID), new XAttribute("UserID", msg.UserID), XElement.Parse(DFXamlUtil.WriteXaml(msg.Space)));
            if (path != null) e.SetAttributeValue("Path", path);
            if (msg.Sender != null) e.SetAttributeValue("Sender", msg.Sender);
            if (msg.Error != null) e.Add(new XElement("Error", new XAttribute("Message", msg.Error.Message ?? ""),
                new XAttribute("ExceptionType", msg.Error.ExceptionType ?? ""), new XAttribute("StackTrace", msg.Error.StackTrace ?? "")));
            return e;
        }

        internal static Message FromXml(XElement e) {
            var error = e.Element("Error");
            return new Message((string)e.Attribute("ID"), (DomainSpace)DFXamlUtil.Load(e.Elements().First(c => c.Name != "Error").ToString()), (string)e.Attribute("UserID")) {
                Sender = (string)e.Attribute("Sender"),
                Error = error == null ? null : new Error { Message = (string)error.Attribute("Message"), ExceptionType = (string)error.Attribute("ExceptionType"), StackTrace = (string)error.Attribute("StackTrace") }
            };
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
            private readonly IHttpClient mClient;

            public HttpEndPoint(string url, IHttpClient client) {
                mUrl = url;
                mClient = client;
            }

            public Message Send(string path, Message msg) {
                var body = Encoding.UTF8.GetBytes(ToXml(msg, path).ToString(SaveOptions.DisableFormatting));
                return FromXml(XElement.Load(new MemoryStream(mClient.Post(mUrl, body))));
            }
        }
    }

    /// <summary>
    /// Sends each message to the end point of its path's system ("/{alias}/..."), or of the default system. "/_self/..."
    /// is this system's own; "/_bc/..." goes to every other system (each end point sends a copy): a broadcast tells, it asks
    /// nothing, so the message comes back as sent and a system that fails it is logged.
    /// </summary>
    public class Switch {

        private readonly ConcurrentDictionary<string, IEndPoint> mEndPoints = new ConcurrentDictionary<string, IEndPoint>(StringComparer.OrdinalIgnoreCase);
        private string mDefaultAlias;
        private static readonly Forks.Utils.Logger mLog = new Forks.Utils.Logger("Switch");

        public Switch(ISwitchService service) {
        }

        internal string SelfAlias { get; private set; }

        public Message Send(string path, Message msg) {
            var command = path.Substring(Alias(path).Length + 1);
            if (Alias(path) == "_self") return Send("/" + SelfAlias + command, msg);
            if (Alias(path) == "_bc") {
                foreach (var alias in mEndPoints.Keys.Where(a => !string.Equals(a, SelfAlias, StringComparison.OrdinalIgnoreCase)).ToList()) {
                    try {
                        var answer = Send("/" + alias + command, msg);
                        if (answer.Error != null) mLog.Error("/" + alias + command + ": " + answer.Error.Message);
                    } catch (Exception e) {
                        mLog.Error("/" + alias + command + ": " + e.Message);
                    }
                }
                var space = new DomainSpace();
                space.CopyFrom(msg.Space);
                return new Message(msg.ID, space, msg.UserID) { Sender = msg.Sender };
            }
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
