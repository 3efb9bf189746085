// Stand-in for the Forks extension methods (Forks.Utils) on types, assemblies, delegates and collections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Forks.Utils {

    public static class ObjectExtensions {

        public static bool EIsDefined<T>(this MemberInfo member, bool inherit) where T : Attribute {
            return member.IsDefined(typeof(T), inherit);
        }

        /// <summary>The single attribute T on the member; throws when there is none.</summary>
        public static T EGetAttribute<T>(this MemberInfo member) where T : Attribute {
            var result = member.EGetNullableAttribute<T>();
            if (result == null) throw new ForksLibException("{0} has no {1}", member.Name, typeof(T).Name);
            return result;
        }

        public static T EGetNullableAttribute<T>(this MemberInfo member) where T : Attribute {
            return (T)Attribute.GetCustomAttribute(member, typeof(T), true);
        }

        /// <summary>The attribute T of the member (inherited too), or null.</summary>
        public static T GetAttribute<T>(this MemberInfo member) where T : Attribute {
            return member.EGetNullableAttribute<T>();
        }

        public static T EGetAttribute<T>(this Assembly assembly) where T : Attribute {
            return (T)Attribute.GetCustomAttribute(assembly, typeof(T));
        }

        /// <summary>Calls the action when there is one.</summary>
        public static void ESafeCall<T>(this Action<T> action, T arg) {
            if (action != null) action(arg);
        }

        /// <summary>Raises the event when it has handlers.</summary>
        public static void ECall<T>(this EventHandler<T> handler, object sender, T e) {
            if (handler != null) handler(sender, e);
        }

        public static T[] EGetAttributes<T>(this MemberInfo member, bool inherit) where T : Attribute {
            return Array.ConvertAll(Attribute.GetCustomAttributes(member, typeof(T), inherit), a => (T)a);
        }

        /// <summary>Calls the action when the object is not null.</summary>
        public static void MapNull<T>(this T obj, Action<T> action) where T : class {
            if (obj != null) action(obj);
        }

        /// <summary>Disposes the object when there is one.</summary>
        public static void EDispose(this IDisposable disposable) {
            if (disposable != null) disposable.Dispose();
        }

        /// <summary>Runs the action when the object is a T.</summary>
        public static void IfType<T>(this object obj, Action<T> action) {
            if (obj is T) action((T)obj);
        }

        /// <summary>Runs the action on the value and gives the value back.</summary>
        public static T Tee<T>(this T value, Action<T> action) {
            action(value);
            return value;
        }

        public static TResult[] ESelect<T, TResult>(this T[] array, Func<T, TResult> selector) {
            return Array.ConvertAll(array, x => selector(x));
        }

        /// <summary>The value under the key; when there is none, throws the exception made for the key.</summary>
        public static TValue EGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, Exception> missing) {
            TValue value;
            if (!dictionary.TryGetValue(key, out value)) throw missing(key);
            return value;
        }
    }
}
