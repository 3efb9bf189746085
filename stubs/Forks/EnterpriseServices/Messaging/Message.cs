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
}
