// Stand-in for the Forks BO type-id scan: registers each walked class that carries [DmoTypeID], so ids resolve to types.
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
