// Stand-in for Forks.Utils.Collections.ResolveBackLookup: a lookup that asks a fallback for the keys its dictionary lacks.
using System;
using System.Collections.Generic;

namespace Forks.Utils.Collections {

    public delegate bool TryGetFunc<TKey, TValue>(TKey key, out TValue value);

    public class ResolveBackLookup<TKey, TValue> {

        private readonly TryGetFunc<TKey, TValue> mResolveBack;

        public ResolveBackLookup(IDictionary<TKey, TValue> inner, TryGetFunc<TKey, TValue> resolveBack) {
            Inner = inner ?? new Dictionary<TKey, TValue>();
            mResolveBack = resolveBack;
        }

        public IDictionary<TKey, TValue> Inner { get; }

        public bool TryGetValue(TKey key, out TValue value) {
            return Inner.TryGetValue(key, out value) || mResolveBack != null && mResolveBack(key, out value);
        }

        public TValue this[TKey key] {
            get {
                TValue value;
                if (!TryGetValue(key, out value)) {
                    throw new KeyNotFoundException("key '" + key + "' not found");
                }
                return value;
            }
        }
    }
}
