// Stand-in for Forks.Utils.Caching.CacheManager: values computed once per key and kept until removed.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Forks.Utils.Caching {

    public static class CacheManager {

        private static readonly ConcurrentDictionary<string, Lazy<object>> mCache = new ConcurrentDictionary<string, Lazy<object>>();
        private static int mLastKey;

        public static string NewPrefix() {
            return NewCacheKey() + "_";
        }

        public static string NewCacheKey() {
            return "CacheManager_" + Interlocked.Increment(ref mLastKey);
        }

        /// <summary>The value kept under <paramref name="key"/>, made by <paramref name="create"/> on first use.</summary>
        public static T GetOrSet<T>(string key, Func<string, T> create) {
            var lazy = mCache.GetOrAdd(key, k => new Lazy<object>(() => create(k)));
            try {
                return (T)lazy.Value;
            } catch {
                mCache.TryRemove(key, out lazy);
                throw;
            }
        }

        public static void Remove(string key) {
            Lazy<object> removed;
            mCache.TryRemove(key, out removed);
        }
    }
}
