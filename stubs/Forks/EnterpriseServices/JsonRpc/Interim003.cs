// Stand-in for the Forks JSON-RPC runtime (Forks.EnterpriseServices.JsonRpc, Forks.JsonRpc.Client): the declarations 002/003 call, until the real one replaces them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.JsonRpc {
    [Flags]
    public enum RpcFlags { None = 0, Anonymous = 1, Anonymity = Anonymous, ReadOnly = 2, RequireAuth = 4, NoAuth = 8 }
}

namespace Forks.JsonRpc.Client {
    public static class ServerFacade { }

    public class JsonRpcException : Exception { }
}
