// Stand-in for Forks.Utils.Caching.CacheManager: values computed once per key and kept in the cache service set by Init.
using System;
using System.Collections;
using System.Threading;

namespace Forks.Utils.Caching {

    /// <summary>Where CacheManager keeps its values; the service may drop one at any time and then calls onRemove.</summary>
    public interface ICacheService {
        void Set(string key, object data, Action<string, object> onRemove);
        void Remove(string key);
        object Get(string key);
    }

    /// <summary>Keeps every value until it is removed.</summary>
    public sealed class HashtableCacheService : ICacheService {

        private readonly Hashtable mTable = Hashtable.Synchronized(new Hashtable());

        public void Set(string key, object data, Action<string, object> onRemove) {
            mTable[key] = data;
        }

        public void Remove(string key) {
            mTable.Remove(key);
        }

        public object Get(string key) {
            return mTable[key];
        }
    }

    public static class CacheManager {

        private static ICacheService mService = new HashtableCacheService();
        private static int mLastKey;

        public static void Init(ICacheService service) {
            PCheck.IsNotNull(service);
            mService = service;
        }

        public static string NewPrefix() {
            return NewCacheKey() + "_";
        }

        public static string NewCacheKey() {
            return "CacheManager_" + Interlocked.Increment(ref mLastKey);
        }

        /// <summary>
        /// The value kept under <paramref name="key"/>, made by <paramref name="create"/> when the cache has none. A null
        /// value is not kept (the cache has no entry for it), so it is made again the next time.
        /// </summary>
        public static T GetOrSet<T>(string key, Func<string, T> create) {
            object data;
            if (TryGet(key, out data)) return (T)data;
            var value = create(key);
            if (value != null) mService.Set(key, value, null);
            return value;
        }

        public static bool TryGet(string key, out object data) {
            data = mService.Get(key);
            return data != null;
        }

        public static void Remove(string key) {
            mService.Remove(key);
        }
    }
}
