// Stand-in for the Forks caches that load a value on a miss (Forks.Utils.Collections).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Forks.Utils.Collections {

    public interface IOnLoadObjectCache<TKey, TValue> {

        /// <summary>The value under the key, loaded on a miss.</summary>
        TValue this[TKey key] { get; }

        void Remove(TKey key);
    }

    /// <summary>Keeps every value loaded.</summary>
    public class OnLoadObjectCache<TKey, TValue> : IOnLoadObjectCache<TKey, TValue> {

        private readonly Dictionary<TKey, TValue> mValues = new Dictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> mLoader;

        public OnLoadObjectCache(Func<TKey, TValue> loader) {
            mLoader = loader;
        }

        public TValue this[TKey key] {
            get {
                lock (mValues) {
                    return CollectionExtensions2.GetOrAdd(mValues, key, mLoader);
                }
            }
        }

        public void Remove(TKey key) {
            lock (mValues) {
                mValues.Remove(key);
            }
        }
    }

    /// <summary>Keeps at most <c>capacity</c> values; a new one drops the least recently used.</summary>
    public class LruCache<TKey, TValue> : IOnLoadObjectCache<TKey, TValue>, IEnumerable<KeyValuePair<TKey, TValue>> {

        private readonly int mCapacity;
        private readonly Func<TKey, TValue> mLoader;
        private readonly Action<TKey, TValue> mOnEvict;
        private readonly LinkedList<KeyValuePair<TKey, TValue>> mOrder = new LinkedList<KeyValuePair<TKey, TValue>>();
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> mNodes = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

        public LruCache(int capacity, Func<TKey, TValue> loader)
            : this(capacity, loader, null) {
        }

        public LruCache(int capacity, Func<TKey, TValue> loader, Action<TKey, TValue> onEvict) {
            mCapacity = capacity;
            mLoader = loader;
            mOnEvict = onEvict;
        }

        public TValue this[TKey key] {
            get { return Get(key, mLoader); }
        }

        public TValue Get(TKey key, Func<TKey, TValue> loader) {
            lock (mNodes) {
                LinkedListNode<KeyValuePair<TKey, TValue>> node;
                if (mNodes.TryGetValue(key, out node)) {
                    mOrder.Remove(node);
                    mOrder.AddFirst(node);
                    return node.Value.Value;
                }
            }
            var value = loader(key);
            lock (mNodes) {
                if (!mNodes.ContainsKey(key)) Insert(key, value);
            }
            return value;
        }

        /// <summary>Adds a value; a key already present is an ArgumentException.</summary>
        public void Add(TKey key, TValue value) {
            lock (mNodes) {
                if (mNodes.ContainsKey(key)) throw new ArgumentException("key already in the cache");
                Insert(key, value);
            }
        }

        public void Remove(TKey key) {
            lock (mNodes) {
                LinkedListNode<KeyValuePair<TKey, TValue>> node;
                if (mNodes.TryGetValue(key, out node)) {
                    mOrder.Remove(node);
                    mNodes.Remove(key);
                }
            }
        }

        public IList<TValue> Values {
            get {
                lock (mNodes) {
                    return mOrder.Select(p => p.Value).ToList();
                }
            }
        }

        private void Insert(TKey key, TValue value) {
            mNodes.Add(key, mOrder.AddFirst(new KeyValuePair<TKey, TValue>(key, value)));
            while (mNodes.Count > mCapacity) {
                var last = mOrder.Last;
                mOrder.RemoveLast();
                mNodes.Remove(last.Value.Key);
                if (mOnEvict != null) mOnEvict(last.Value.Key, last.Value.Value);
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
            lock (mNodes) {
                return mOrder.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
