// Stand-in for Forks.EnterpriseServices.DomainObjects2.DmoIdentity and PropertyHash: the key of one stored object.
using System;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DomainObjects2 {

    /// <summary>Key field names and their values.</summary>
    [Serializable]
    public class PropertyHash : Dictionary<string, object> {

        public PropertyHash()
            : base(StringComparer.OrdinalIgnoreCase) {
        }

        public PropertyHash(int capacity)
            : base(capacity, StringComparer.OrdinalIgnoreCase) {
        }

        protected PropertyHash(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }

    public interface IDmoIdentity {
        Type DmoType { get; }
        /// <summary>The value of each key field.</summary>
        PropertyHash Keys { get; }
    }

    [Serializable]
    public class DmoIdentity : IDmoIdentity {

        /// <summary>The identity by the keys in <paramref name="keys"/>, or by the single key's value.</summary>
        public DmoIdentity(Type type, object keys) {
            DmoType = type;
            Keys = keys as PropertyHash;
            if (Keys == null) {
                var info = DmoInfo.Get(type);
                if (info.KeyFields.Count != 1) {
                    throw new ArgumentException("class " + type.FullName + " has no single key field");
                }
                Keys = new PropertyHash(1) { { info.KeyFields[0].Name, keys } };
            }
        }

        public Type DmoType { get; private set; }
        public PropertyHash Keys { get; private set; }

        /// <summary>The identity of a stored object, by its key fields.</summary>
        public static DmoIdentity Of(object dmo) {
            var info = DmoInfo.Get(dmo);
            var keys = new PropertyHash(info.KeyFields.Count);
            foreach (var field in info.KeyFields) {
                keys.Add(field.Name, field.GetValue(dmo));
            }
            return new DmoIdentity(dmo.GetType(), keys);
        }
    }
}
