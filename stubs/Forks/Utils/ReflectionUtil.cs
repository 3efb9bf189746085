// Stand-in for Forks.Utils.ReflectionUtil and ResourcesUtil: type names and embedded resources.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Forks.Utils {

    public static class ReflectionUtil {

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
