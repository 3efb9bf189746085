// Stand-in for the Forks collection interfaces (Forks.Utils.Collections).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Forks.Utils.Collections {

    /// <summary>Items found by their name (INamedItem).</summary>
    public interface IStringKeyedCollection<T> : IEnumerable<T> {

        T this[string name] { get; }

        T this[int index] { get; }

        bool Contains(string name);

        bool TryGetValue(string name, out T value);

        int Count { get; }
    }

    public class StringKeyedCollection<T> : IStringKeyedCollection<T> where T : INamedItem {

        private readonly IList<T> mItems;

        public StringKeyedCollection(IList<T> items) {
            mItems = items;
        }

        public T this[string name] {
            get {
                foreach (var item in mItems) {
                    if (item.Name == name) return item;
                }
                throw new KeyNotFoundException(name);
            }
        }

        public T this[int index] {
            get { return mItems[index]; }
        }

        public bool Contains(string name) {
            return mItems.Any(i => i.Name == name);
        }

        public bool TryGetValue(string name, out T value) {
            value = mItems.FirstOrDefault(i => i.Name == name);
            return Contains(name);
        }

        public int Count {
            get { return mItems.Count; }
        }

        public IEnumerator<T> GetEnumerator() {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    /// <summary>An object that owns a list of its children.</summary>
    public interface IOwnList<T> {
        IList<T> List { get; }
    }

    public interface IOwnCollection<T> {
        ICollection<T> Collection { get; }
    }
}
