// Stand-in for the Forks BO type-id scan: registers each walked class that carries [DmoTypeID], so ids resolve to types, and puts it in the entry tree.
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.Utils.Reflection;

namespace Forks.EnterpriseServices.DomainObjects2 {

    public sealed class DmoTypeIdScanner : TypeVisitor {

        internal static readonly Dictionary<short, Type> Registered = new Dictionary<short, Type>();

        public override bool StartVisitType(Type type, TypeType typeType) {
            short id;
            if (DmoTypeIDAttribute.TryGetID(type, out id)) {
                lock (Registered) {
                    Registered[id] = type;
                }
                // The class is also at its entry-tree path as a "bo", where a JSON-RPC value names its class.
                var path = Forks.EnterpriseServices.JsonRpc.RpcRuntime.ErtPath(type);
                if (!Forks.EnterpriseServices.Ert.Entry.CurrentRoot.PathExist(path)) Forks.EnterpriseServices.Ert.Entry.CreateEntry(path, Forks.EnterpriseServices.Ert.Entry.CurrentRoot, type, "bo");
            }
            return false;
        }
    }

    public static class TypeAttributeExtensions {

        public static IEnumerable<T> GetAttributes<T>(this Type type) where T : Attribute {
            return type.GetCustomAttributes(typeof(T), true).Cast<T>();
        }
    }
}
