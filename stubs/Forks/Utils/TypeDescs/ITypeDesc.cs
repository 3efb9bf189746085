// Stand-in for Forks.Utils.TypeDescs: the description of a field's type.
using System;

namespace Forks.Utils.TypeDescs {

    public enum TypeKind {
        Other, Boolean, Int32, Int64, Decimal, Money, DateTime, String
    }

    public interface ITypeDesc {
        TypeKind Kind { get; }

        /// <summary>The description of T for a Nullable&lt;T&gt;, else this one.</summary>
        ITypeDesc UnWrapNullable();

        Type NeedDotNetType();
    }
}
