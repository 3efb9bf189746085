/*
 * Half-open index range [Start, End) used for the rows a grid page covers; new Range(60, 65) has
 * Length 5 and prints as "[60, 65)".
 */
using System;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 表示从索引Start开始到第End个为止所表示的一段连续索引范围
    /// </summary>
    public struct Range
    {
        /// <summary>
        /// 将索引范围[start, end)设置为一个Range
        /// </summary>
        /// <param name="start">开始</param>
        /// <param name="end">为止</param>
        public Range(int start, int end)
        {
            mStart = start;
            mEnd = end;
        }
       
        /// <summary>
        /// 获取开始
        /// </summary>
        public int Start
        {
            get { return mStart; }
        }

        /// <summary>
        /// 获取结束
        /// </summary>
        public int End
        {
            get { return mEnd; }
        }

        /// <summary>
        /// 获取长度
        /// </summary>
        public int Length
        {
            // The constructor does not check order, so an end below the start gives a negative
            // Length; the default value is [0, 0) with Length 0.
            get { return End - Start; }
        }

        /// <summary>
        /// Runs from 0 up to int.MaxValue, so it contains every non-negative index.
        /// </summary>
        public static Range All
        {
            get { return new Range(0, int.MaxValue); }
        }

        private readonly int mStart;
        private readonly int mEnd;

        public override string ToString()
        {
            return "[" + Start + ", " + End + ")";
        }
    }
}
