// Stand-in for the Forks messaging between systems (Forks.EnterpriseServices.Messaging).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.Messaging {
    public class Message { }

    public class Error { }

    public interface IHandler { }

    public interface IEndPoint { }

    public interface IHttpClient { }
}
