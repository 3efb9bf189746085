/*
 * Sorts DFDataRow objects by the value in one column, for any API that takes an
 * IComparer<DFDataRow>. Nulls sort before non-null values, two nulls are equal, and other values
 * are compared through the first value's IComparable. The descending flag then negates that
 * ascending result.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 根据DFDataRow的列值进行排序
    /// </summary>
    public class DFDataRowComparer : IComparer<DFDataRow>
    {
        /// <summary>
        /// 排序列的索引
        /// </summary>
        public readonly int mIndex;

        /// <summary>
        /// 是否倒叙
        /// </summary>
        public readonly bool mDesc;

        public DFDataRowComparer(int index, bool desc)
        {
            mIndex = index;
            mDesc = desc;
        }

        /// <summary>
        /// 比较
        /// </summary>
        public int Compare(DFDataRow x, DFDataRow y)
        {
            int result;

            object v1 = x[mIndex];
            object v2 = y[mIndex];

            // Example: x holds a value and y is null, which gives 1, so in ascending order null
            // rows come first.
            if (v1 != null && v2 == null)
            {
                result = 1;
            }
            else if (v1 == null && v2 == null)
            {
                result = 0;
            }
            else if (v1 == null)
            {
                result = -1;
            }
            else
            {
                //针对实现了IComparable接口的类型排序
                IComparable compare = v1 as IComparable;
                if (compare != null)
                {
                    // The second value is passed as-is to the first value's CompareTo, so how
                    // mixed types compare is up to that type.
                    result = compare.CompareTo(v2);
                }
                else
                {
                    // Values that are not IComparable return 0 at once, which also skips the
                    // descending flip below, so such rows count as equal.
                    return 0;// 无法排序
                }
            }

            if (mDesc)
            {
                // Example: an ascending result of -1 becomes 1, so with mDesc set, null rows move
                // to the end.
                result = result * -1;
            }

            return result;

        }
    }
}
