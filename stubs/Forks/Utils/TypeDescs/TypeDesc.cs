// Stand-in for Forks.Utils.TypeDescs: a description of a field's type, as the domain objects' field list gives it.
using System;
using System.Collections.Concurrent;

namespace Forks.Utils.TypeDescs {

    public interface ITypeDesc {
        bool AllowNull { get; }
        Type NeedDotNetType();
    }

    public sealed class TypeDesc : ITypeDesc {

        private static readonly ConcurrentDictionary<Type, TypeDesc> mCache = new ConcurrentDictionary<Type, TypeDesc>();
        private readonly Type mType;

        private TypeDesc(Type type) {
            mType = type;
        }

        /// <summary>One instance per type, so instances compare by reference.</summary>
        public static TypeDesc Get(Type type) {
            return mCache.GetOrAdd(type, t => new TypeDesc(t));
        }

        /// <summary>Null fits: a reference type or Nullable&lt;T&gt;.</summary>
        public bool AllowNull {
            get { return !mType.IsValueType || Nullable.GetUnderlyingType(mType) != null; }
        }

        public Type NeedDotNetType() {
            return mType;
        }

        public static bool operator ==(TypeDesc desc, Type type) {
            return (object)desc == null ? type == null : desc.mType == type;
        }

        public static bool operator !=(TypeDesc desc, Type type) {
            return !(desc == type);
        }

        public override bool Equals(object obj) {
            return ReferenceEquals(this, obj) || obj as Type == mType;
        }

        public override int GetHashCode() {
            return mType.GetHashCode();
        }

        public override string ToString() {
            return mType.ToString();
        }
    }
}
