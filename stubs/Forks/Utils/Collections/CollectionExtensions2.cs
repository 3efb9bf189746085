// Stand-in for the Forks collection extension methods (Forks.Utils.Collections).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Forks.Utils.Collections {

    public static class CollectionExtensions2 {

        /// <summary>Sorts the list in place, keeping the order of equal items.</summary>
        public static void EDefinitizedSort<T>(this IList<T> list, Comparison<T> comparison) {
            var items = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < list.Count; i++) items.Add(new KeyValuePair<int, T>(i, list[i]));
            items.Sort((x, y) => {
                int c = comparison(x.Value, y.Value);
                return c != 0 ? c : x.Key.CompareTo(y.Key);
            });
            for (int i = 0; i < items.Count; i++) list[i] = items[i].Value;
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> create) {
            TValue value;
            if (!dictionary.TryGetValue(key, out value)) {
                dictionary.Add(key, value = create(key));
            }
            return value;
        }

        /// <summary>The value under the key, or the default of TValue when there is none.</summary>
        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) {
            TValue value;
            dictionary.TryGetValue(key, out value);
            return value;
        }

        public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void EAddToCollection<T>(this IEnumerable<T> items, ICollection<T> collection) {
            foreach (var item in items) collection.Add(item);
        }

        public static IList<T> ReadOnly<T>(this IList<T> list) {
            return new ReadOnlyCollection<T>(list);
        }
    }

    /// <summary>A list that keeps each item once.</summary>
    public class ListSet<T> : List<T> {

        public new void Add(T item) {
            if (!Contains(item)) base.Add(item);
        }

        public new void AddRange(IEnumerable<T> items) {
            foreach (var item in items) Add(item);
        }
    }

    public static class EnumerableUtil {

        public static IEnumerable<T> Null<T>() {
            return new T[0];
        }
    }
}
