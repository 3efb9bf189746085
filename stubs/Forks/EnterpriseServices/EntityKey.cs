// Stand-in for Forks.EnterpriseServices.EntityKey, the 64-bit id of an entity (type id and number).
using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace Forks.EnterpriseServices {

    /// <summary>An entity's DmoTypeID (the high 16 bits of the 64-bit id) and its number (the low 48 bits).</summary>
    [Serializable]
    public struct EntityKey : IEquatable<EntityKey> {

        private const long NoMask = 0xFFFFFFFFFFFF;

        public static readonly EntityKey Empty = default(EntityKey);

        private readonly long mValue;

        private EntityKey(long value) {
            mValue = value;
        }

        public static EntityKey FromInt64(long value) {
            return new EntityKey(value);
        }

        public short DmoTypeID {
            get { return (short)(mValue >> 48); }
        }

        /// <summary>The class of the entity; none for the empty key.</summary>
        public Type EntityClass {
            get { return mValue == 0 ? null : DmoTypeIDAttribute.ResolveID(DmoTypeID); }
        }

        public long No {
            get { return mValue & NoMask; }
        }

        public long ToInt64() {
            return mValue;
        }

        public bool Equals(EntityKey other) { return mValue == other.mValue; }
        public override bool Equals(object obj) { return obj is EntityKey && Equals((EntityKey)obj); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
        public static bool operator ==(EntityKey a, EntityKey b) { return a.mValue == b.mValue; }
        public static bool operator !=(EntityKey a, EntityKey b) { return a.mValue != b.mValue; }
    }
}
