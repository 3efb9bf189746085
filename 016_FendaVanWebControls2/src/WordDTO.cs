/*
 * Defines WordPair, an immutable pair of display name and value used as a choice-box entry, and
 * WordPairCollection, an indexable, enumerable wrapper over a WordPair array. WordPair compares by
 * both strings, so two pairs built separately from the same text are equal and hash alike.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 要显示在下拉框中的元素
    /// </summary>
    public sealed class WordPair {
        private readonly string mDisplayName;
        private readonly string mPhyName;

        /// <summary>
        /// 以PhyName作为元素的显示值
        /// </summary>
        /// <param name="display"></param>
        public WordPair(string display) :
            this(display, display) { }

        /// <summary>
        /// 指定元素的显示名称（DisplayName属性）和元素
        /// 值（PhyName属性）
        /// </summary>
        /// <param name="display"></param>
        /// <param name="phy"></param>
        public WordPair(string display, string phy) {
            mDisplayName = display;
            mPhyName = phy;
        }

        /// <summary>
        /// 显示键值
        /// </summary>
        public string DisplayName {
            get { return mDisplayName; }
        }

        /// <summary>
        /// 显示键值对应的值
        /// </summary>
        public string PhyName {
            get { return mPhyName; }
        }

        #region Object member section

        /// <summary>
        /// Any other object, null included, falls back to base.Equals reference equality, so it
        /// never equals a WordPair.
        /// </summary>
        public override bool Equals(object obj) {
            WordPair pair = obj as WordPair;
            if (pair == null)
                return base.Equals(obj);

            return this.PhyName == pair.PhyName && this.DisplayName == pair.DisplayName;
        }

        public override int GetHashCode() {
            // Summing the two hashes keeps equal pairs hashing alike, since Equals compares the
            // same two strings.
            return this.PhyName.GetHashCode() + this.DisplayName.GetHashCode();
        }

        public override string ToString() {
            return this.DisplayName + " / " + this.PhyName;
        }

        #endregion
    }

    /// <summary>
    /// 可索引的WordPair集合
    /// </summary>
    public class WordPairCollection : IEnumerable<WordPair> {
        private WordPair[] mPairs;

        public WordPairCollection(WordPair[] pairs) {
            // The array is stored as given, so later changes to it show through Count, the indexer
            // and enumeration.
            this.mPairs = pairs;
        }

        /// <summary>
        /// 索引数组的长度
        /// </summary>
        public int Count {
            get { return mPairs.Length; }
        }

        /// <summary>
        /// 集合索引器，可以获取集合中包含的数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public WordPair this[int index] {
            // An index outside 0 to Count-1 throws IndexOutOfRangeException from the array.
            get { return mPairs[index]; }
        }

        /// <summary>
        /// 对象和IEnumberator接口绑定
        /// </summary>
        /// <returns></returns>
        public IEnumerator<WordPair> GetEnumerator() {
            foreach (WordPair pair in mPairs) {
                yield return pair;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

}
