// Stand-in for the Forks collection helpers (Forks.Utils.Collections): CollectionUtil, LazyList, LazyDictionary.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Forks.Utils.Collections {

    public static class CollectionUtil {

        public static IDictionary<TKey, TValue> GetNullDictionary<TKey, TValue>() {
            return ReadOnly(new Dictionary<TKey, TValue>());
        }

        public static IList<T> GetNullList<T>() {
            return new ReadOnlyCollection<T>(new T[0]);
        }

        public static IDictionary<TKey, TValue> ReadOnly<TKey, TValue>(IDictionary<TKey, TValue> dictionary) {
            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }
    }

    /// <summary>A list kept in a <typeparamref name="TList"/>.</summary>
    public class LazyList<T, TList> : Collection<T> where TList : IList<T>, new() {
        public LazyList()
            : base(new TList()) {
        }
    }

    /// <summary>A dictionary; every caller keeps it in a plain Dictionary.</summary>
    public class LazyDictionary<TKey, TValue, TDict> : Dictionary<TKey, TValue> where TDict : IDictionary<TKey, TValue>, new() {
    }
}
