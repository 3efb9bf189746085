// Stand-in for Forks.Utils.ReflectionUtil and ResourcesUtil: type names and embedded resources.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Forks.Utils {

    public static class ReflectionUtil {

        /// <summary>The attribute T of the assembly, or null.</summary>
        public static T EGetAttribute<T>(Assembly assembly) where T : Attribute {
            return assembly.EGetAttribute<T>();
        }

        public static bool EIsDefined<T>(MemberInfo member, bool inherit) where T : Attribute {
            return member.EIsDefined<T>(inherit);
        }

        public static T[] EGetAttributes<T>(MemberInfo member, bool inherit) where T : Attribute {
            return member.EGetAttributes<T>(inherit);
        }

        public static ConstructorInfo EGetConstructor<T1>(Type type) {
            return type.GetConstructor(new[] { typeof(T1) });
        }

        public static ConstructorInfo EGetConstructor<T1, T2>(Type type) {
            return type.GetConstructor(new[] { typeof(T1), typeof(T2) });
        }

        /// <summary>The interfaces of the assembly that carry the attribute.</summary>
        public static Type[] GetMarkedInterfaces(Assembly assembly, Type attributeType, bool inherit) {
            return Array.FindAll(assembly.GetTypes(), t => t.IsInterface && t.IsDefined(attributeType, inherit));
        }

        /// <summary>The types of the assembly that carry the attribute: interfaces, and classes too when asked; public ones only when asked.</summary>
        public static Type[] GetMarkedTypes(Assembly assembly, Type attributeType, bool inherit, bool withClasses, bool withPublicOnly) {
            return Array.FindAll(assembly.GetTypes(), t => t.IsDefined(attributeType, inherit) && (withClasses || t.IsInterface)
                && (!withPublicOnly || t.IsPublic || t.IsNestedPublic));
        }

        public static ConstructorInfo EGetConstructor(Type type) {
            return type.GetConstructor(Type.EmptyTypes);
        }

        public static ConstructorInfo EGetConstructor<T1, T2, T3>(Type type) {
            return type.GetConstructor(new[] { typeof(T1), typeof(T2), typeof(T3) });
        }

        public static Type MakeNullableType(Type type) {
            return type.IsValueType && !IsNullableType(type) ? typeof(Nullable<>).MakeGenericType(type) : type;
        }

        public static bool IsNullableType(Type type) {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>The type's full name with its assembly's simple name, so that it resolves across versions.</summary>
        public static string GetVersionSafeAssemblyQualifiedTypeName(Type type) {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
    }

    public static class ResourcesUtil {

        /// <summary>A manifest resource of the calling assembly.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream GetResourceStream(string name) {
            return GetResourceStream(name, Assembly.GetCallingAssembly(), true);
        }

        public static Stream GetResourceStream(string name, Assembly assembly, bool throwIfMissing) {
            var stream = assembly.GetManifestResourceStream(name);
            if (stream == null && throwIfMissing) {
                throw new ForksLibException("resource '" + name + "' not found in " + assembly.GetName().Name);
            }
            return stream;
        }
    }
}
