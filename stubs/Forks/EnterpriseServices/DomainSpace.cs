// Stand-in for Forks.EnterpriseServices.DomainSpace, the name-to-value bag that BL commands and messages carry.
using System;
using System.Collections.Generic;

namespace Forks.EnterpriseServices {

    [Serializable]
    public class DomainSpace : Dictionary<string, object> {

        public DomainSpace() {
        }

        protected DomainSpace(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }

        /// <summary>The value under the name as T; a missing name is a KeyNotFoundException.</summary>
        public T As<T>(string name) {
            return (T)this[name];
        }

        public T GetDefault<T>(string name, T defaultValue) {
            object value;
            return TryGetValue(name, out value) ? (T)value : defaultValue;
        }

        public bool Defined(string name) {
            return ContainsKey(name);
        }

        /// <summary>Takes every value of the other space, replacing those of the same name.</summary>
        public void CopyFrom(DomainSpace other) {
            foreach (var pair in other) this[pair.Key] = pair.Value;
        }
    }
}
