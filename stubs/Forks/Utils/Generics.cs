// Stand-in for the Forks generic helpers (Forks.Utils): Object<T>, Type<T>, Array<T>, EventArgs<T> and EGetAttributes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Forks.Utils {

    /// <summary>Event data that is one value.</summary>
    public class EventArgs<T> : EventArgs {
        public EventArgs(T value) { Value = value; }
        public T Value { get; private set; }
    }

    /// <summary>One shared instance of <typeparamref name="T"/>.</summary>
    public static class Object<T> where T : new() {
        public static readonly T Instance = new T();
    }

    public static class Type<T> {
        public static readonly Type V = typeof(T);
    }

    public static class Array<T> {
        public static readonly T[] Empty = new T[0];
    }

    public static class ForksExtensions {

        public static T[] EGetAttributes<T>(this Assembly assembly) where T : Attribute {
            return Array.ConvertAll(Attribute.GetCustomAttributes(assembly, typeof(T)), a => (T)a);
        }
    }
}
