// Stand-in for Forks.Utils.Reflection: walks the types of assemblies and hands each to visitors (the scanners).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Forks.Utils.Reflection {

    public enum TypeType {
        Class,
        Struct,
        Interface,
        Enum
    }

    public interface ITypeVisitor {

        /// <summary>Returns true to have the type's nested types visited too.</summary>
        bool StartVisitType(Type type, TypeType typeType);
    }

    public abstract class TypeVisitor : ITypeVisitor {

        public virtual bool StartVisitType(Type type, TypeType typeType) {
            return false;
        }
    }

    public sealed class GroupTypeVisitor : ITypeVisitor {

        private readonly ITypeVisitor[] mVisitors;

        public GroupTypeVisitor(params ITypeVisitor[] visitors) {
            mVisitors = visitors;
        }

        public bool StartVisitType(Type type, TypeType typeType) {
            return mVisitors.Aggregate(false, (nested, v) => v.StartVisitType(type, typeType) | nested);
        }
    }

    public sealed class TypeWalker {

        private readonly Assembly[] mAssemblies;

        public TypeWalker(IEnumerable<Assembly> assemblies) {
            mAssemblies = assemblies.Distinct().ToArray();
        }

        public void Accept(ITypeVisitor visitor) {
            foreach (var assembly in mAssemblies) {
                Visit(assembly.GetTypes().Where(t => !t.IsNested), visitor);
            }
        }

        private static void Visit(IEnumerable<Type> types, ITypeVisitor visitor) {
            foreach (var type in types) {
                var kind = type.IsEnum ? TypeType.Enum : type.IsInterface ? TypeType.Interface : type.IsValueType ? TypeType.Struct : TypeType.Class;
                if (visitor.StartVisitType(type, kind)) {
                    Visit(type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic), visitor);
                }
            }
        }
    }
}
