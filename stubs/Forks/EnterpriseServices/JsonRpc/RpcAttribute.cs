// Stand-in for the Forks JSON-RPC attributes and flags (Forks.EnterpriseServices.JsonRpc).
using System;
using Forks.Utils;

namespace Forks.EnterpriseServices.JsonRpc {

    /// <summary>Marks a static class, and its methods, served over JSON-RPC.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute {

        public RpcAttribute() {
        }

        public RpcAttribute(RpcFlags flags) {
            Flags = flags;
        }

        /// <summary>A class's flags apply to each of its methods, besides the method's own.</summary>
        public RpcFlags Flags { get; private set; }
    }

    /// <summary>Marks a class whose objects travel as JSON-RPC arguments and results.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class RpcObjectAttribute : Attribute {
    }

    /// <summary>Only NoAuth is read (by the host's auth filter); the callers spell it Anonymous and Anonymity too.</summary>
    [Flags]
    public enum RpcFlags {
        None = 0,
        NoAuth = 1,
        Anonymous = NoAuth,
        Anonymity = NoAuth,
        AllowGuest = 2,
        ReadOnly = 4,
        RequireAuth = 8,
        DontLogError = 16,
        IsNotMonitored = 32
    }

    /// <summary>Metadata of an RPC method in catalog "Custom", seen by filters through IRpcHandler.Meta.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RpcMetaAttribute : Attribute, IMetadata {

        public RpcMetaAttribute(string name, object value) {
            Name = name;
            Value = value;
        }

        public string Catalog { get { return "Custom"; } }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
