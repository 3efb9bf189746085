// Stand-in for Forks.EnterpriseServices.DomainObjects2.Notification: the queue of change notices kept by a service.
using System;

namespace Forks.EnterpriseServices.DomainObjects2.Notification {

    public enum OpTypes {
        Script,
        PluginReload
    }

    [Serializable]
    public class NotificationRec {

        public NotificationRec(OpTypes opType, object dmoObject, DateTime when) {
            OpType = opType;
            DmoObject = dmoObject;
            When = when;
        }

        public OpTypes OpType { get; private set; }
        public object DmoObject { get; private set; }
        public DateTime When { get; private set; }
    }

    /// <summary>Keeps the notices in order: saves one, gives the oldest, removes the oldest.</summary>
    public interface IDmoNotificationService {
        void Save(NotificationRec rec);
        bool TryGetHead(out NotificationRec rec);
        void RemoveHead();
    }

    public static class DmoNotification {

        private static IDmoNotificationService mService;

        public static void Init(IDmoNotificationService service) {
            mService = service;
        }

        /// <summary>Works off the waiting notices, oldest first (this process has no other node to pass them to).</summary>
        public static void Continue() {
            NotificationRec rec;
            while (mService != null && mService.TryGetHead(out rec)) {
                mService.RemoveHead();
            }
        }
    }
}
