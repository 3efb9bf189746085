// Stand-in for the Forks JSON-RPC attributes (Forks.EnterpriseServices.JsonRpc).
using System;

namespace Forks.EnterpriseServices.JsonRpc {

    /// <summary>Marks a static class, and its methods, served over JSON-RPC.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute {

        public RpcAttribute() {
        }

        public RpcAttribute(RpcFlags flags) {
            Flags = flags;
        }

        public RpcFlags Flags { get; private set; }
    }

    /// <summary>Marks a class whose objects travel as JSON-RPC arguments and results.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class RpcObjectAttribute : Attribute {
    }
}
