// Stand-in for the Forks messaging between systems (Forks.EnterpriseServices.Messaging): messages, switch, dispatch, end points.
using System;
using System.Collections.Generic;
using System.IO;

namespace Forks.EnterpriseServices.Messaging {

    /// <summary>A BL command's data on its way between systems, with the sending user's ticket.</summary>
    [Serializable]
    public class Message {

        public Message(string id, DomainSpace space, string userID) {
            ID = id;
            Space = space;
            UserID = userID;
        }

        public string ID { get; private set; }
        public DomainSpace Space { get; private set; }
        public string UserID { get; private set; }
        public string Sender { get; set; }
        public Error Error { get; set; }
    }

    /// <summary>The error a remote command ended with.</summary>
    [Serializable]
    public class Error {
        public string Message { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
    }

    public interface IHandler {
        Message Handle(Message msg);
    }

    public interface IEndPoint { }

    public interface IHttpClient { }

    public class HttpClient : IHttpClient { }

    public static class EndPoint {

        public static IEndPoint Local(Dispatch dispatch) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }

        public static IEndPoint Http(string url, IHttpClient client) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }
    }

    public interface ISwitchService {
        IQueueSendService GetQueueSendService(string alias);
    }

    public interface IDispatchService { }

    public interface IQueueSendService {
        void AppFail(string msgTag, Error error);
        void TransportError(string msgTag, Exception e);
        IEnumerable<Tuple<Message, Type>> GetLastRemainMessages();
        void MarkMessageSent(Message msg);
        void SaveQueueMessage(Message msg, Type callbackType);
    }

    public interface IQueueMessageCallback { }

    /// <summary>Sends messages to the end points of their systems ("/{alias}/path").</summary>
    public class Switch {

        public Switch(ISwitchService service) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }

        public Message Send(string path, Message msg) { throw new NotImplementedException(); }
        public void QueueSend(string path, Message msg) { throw new NotImplementedException(); }
        public void QueueSend(string path, Message msg, Type callbackType) { throw new NotImplementedException(); }
        public void UpdateEndPoint(string alias, IEndPoint endPoint) { throw new NotImplementedException(); }
        public void SetSelfAlias(string alias) { throw new NotImplementedException(); }
        public void SetDefaultAlias(string alias) { throw new NotImplementedException(); }
    }

    /// <summary>Hands each message to the handler registered for its path.</summary>
    public class Dispatch {

        public Dispatch(IDispatchService service) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }

        public Dispatch(IDispatchService service, Switch sw) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }

        protected virtual void BeforeProcess(Message msg) { }

        public void Register(string path, IHandler handler) { throw new NotImplementedException(); }
    }

    /// <summary>One HTTP exchange as the messaging sees it: the message comes in the request, the answer goes out in the response.</summary>
    public interface IHttpRequest {
        Stream GetRequestStream();
        Stream GetResponseStream();
    }

    /// <summary>Reads a message from an HTTP request, dispatches it and writes the answer.</summary>
    public class HttpServerPoint {

        public HttpServerPoint(IHttpRequest request, Dispatch dispatch) {
            throw new NotImplementedException("messaging comes with the issue that runs RemoteBL");
        }

        public void Process() { throw new NotImplementedException(); }
    }
}
