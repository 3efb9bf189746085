// Stand-in for the Forks collection extensions (Forks.Utils.Collections): EAdd, EForEach, EMax.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Forks.Utils.Collections {

    public static class CollectionExtensions {

        /// <summary>Adds <paramref name="item"/> and returns it.</summary>
        public static TItem EAdd<T, TItem>(this ICollection<T> items, TItem item) where TItem : T {
            items.Add(item);
            return item;
        }

        public static void EForEach<T>(this IEnumerable<T> items, Action<T> action) {
            foreach (var item in items) {
                action(item);
            }
        }

        /// <summary>The largest value of <paramref name="selector"/>, or <paramref name="empty"/> when there are no items.</summary>
        public static TValue EMax<T, TValue>(this IEnumerable<T> items, Func<T, TValue> selector, TValue empty) {
            return items.Select(selector).DefaultIfEmpty(empty).Max();
        }
    }
}
