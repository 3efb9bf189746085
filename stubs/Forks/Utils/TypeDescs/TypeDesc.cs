// Stand-in for Forks.Utils.TypeDescs: a description of a field's type, as the domain objects' field list gives it.
using System;
using System.Collections.Concurrent;

namespace Forks.Utils.TypeDescs {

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

        public ITypeDesc UnWrapNullable() {
            return Get(Nullable.GetUnderlyingType(mType) ?? mType);
        }

        public TypeKind Kind {
            get {
                var type = Nullable.GetUnderlyingType(mType) ?? mType;
                if (type.IsEnum) return TypeKind.Enum;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Money<>)) return TypeKind.Money;
                switch (Type.GetTypeCode(type)) {
                    case TypeCode.Boolean: return TypeKind.Boolean;
                    case TypeCode.Int16: return TypeKind.Short;
                    case TypeCode.Int32: return TypeKind.Int32;
                    case TypeCode.Int64: return TypeKind.Int64;
                    case TypeCode.Decimal: return TypeKind.Decimal;
                    case TypeCode.Double: return TypeKind.Double;
                    case TypeCode.Single: return TypeKind.Float;
                    case TypeCode.DateTime: return TypeKind.DateTime;
                    case TypeCode.String: return TypeKind.String;
                    default: return TypeKind.Other;
                }
            }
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
