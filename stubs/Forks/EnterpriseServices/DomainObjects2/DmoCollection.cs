// Stand-in for Forks.EnterpriseServices.DomainObjects2.DmoCollection: a list of domain objects that remembers what was removed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Forks.EnterpriseServices.DomainObjects2 {

    [Serializable]
    public abstract class DmoCollectionBase : IList {

        private readonly ArrayList mItems = new ArrayList();
        private readonly ArrayList mRemoved = new ArrayList();

        /// <summary>Removed items, to be deleted when the collection is saved.</summary>
        internal IList Removed {
            get { return mRemoved; }
        }

        protected virtual int BaseAdd(object obj) {
            return mItems.Add(obj);
        }

        public int Add(object value) {
            return BaseAdd(value);
        }

        public void Move(int index, int newIndex) {
            var item = mItems[index];
            mItems.RemoveAt(index);
            mItems.Insert(newIndex, item);
        }

        public void Clear() {
            mRemoved.AddRange(mItems);
            mItems.Clear();
        }

        public bool Contains(object value) {
            return mItems.Contains(value);
        }

        public int IndexOf(object value) {
            return mItems.IndexOf(value);
        }

        public void Insert(int index, object value) {
            mItems.Insert(index, value);
        }

        public void Remove(object value) {
            int index = mItems.IndexOf(value);
            if (index >= 0) {
                RemoveAt(index);
            }
        }

        public void RemoveAt(int index) {
            mRemoved.Add(mItems[index]);
            mItems.RemoveAt(index);
        }

        public object this[int index] {
            get { return mItems[index]; }
            set { mItems[index] = value; }
        }

        public int Count {
            get { return mItems.Count; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public bool IsFixedSize {
            get { return false; }
        }

        public object SyncRoot {
            get { return mItems.SyncRoot; }
        }

        public bool IsSynchronized {
            get { return false; }
        }

        public void CopyTo(Array array, int index) {
            mItems.CopyTo(array, index);
        }

        /// <summary>Forgets the removed items, once the store matches the collection.</summary>
        internal void AcceptChanges() {
            mRemoved.Clear();
        }

        internal void Load(IEnumerable items) {
            mItems.Clear();
            foreach (var item in items) {
                BaseAdd(item);
            }
            mRemoved.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return mItems.GetEnumerator();
        }
    }

    [Serializable]
    public class DmoCollection<T> : DmoCollectionBase, IList<T> {

        public void Add(T item) {
            BaseAdd(item);
        }

        public void AddRange(IEnumerable<T> items) {
            foreach (var item in items) {
                Add(item);
            }
        }

        public bool Contains(T item) {
            return base.Contains(item);
        }

        public int IndexOf(T item) {
            return base.IndexOf(item);
        }

        public void Insert(int index, T item) {
            base.Insert(index, item);
        }

        public bool Remove(T item) {
            bool found = base.Contains(item);
            base.Remove(item);
            return found;
        }

        public new T this[int index] {
            get { return (T)base[index]; }
            set { base[index] = value; }
        }

        public void CopyTo(T[] array, int arrayIndex) {
            base.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator() {
            return ((IEnumerable)this).Cast<T>().ToList().GetEnumerator();
        }
    }
}
