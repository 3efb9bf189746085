// Stand-in for the Forks message switch and dispatch (Forks.EnterpriseServices.Messaging).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.Messaging {
    public class Switch { }

    public class Dispatch {
        protected virtual void BeforeProcess(Message msg) { }
    }

    public interface ISwitchService { }

    public interface IDispatchService { }

    public interface IQueueSendService { }

    public interface IQueueMessageCallback { }
}
