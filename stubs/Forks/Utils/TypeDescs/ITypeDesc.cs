// Stand-in for Forks.Utils.TypeDescs: the description of a field's type.
using System;

namespace Forks.Utils.TypeDescs {

    public enum TypeKind {
        Other, Boolean, Int32, Int64, Decimal, Money, DateTime, String, Short, Double, Float, Enum,
        BOOLEAN = Boolean, Int = Int32, INT = Int32, Long = Int64, LONG = Int64, DECIMAL = Decimal, DATE = DateTime,
        DOUBLE = Double, FLOAT = Float, ENUM = Enum
    }

    public interface ITypeDesc {
        TypeKind Kind { get; }

        /// <summary>The description of T for a Nullable&lt;T&gt;, else this one.</summary>
        ITypeDesc UnWrapNullable();

        Type NeedDotNetType();

        bool AllowNull { get; }
    }
}
