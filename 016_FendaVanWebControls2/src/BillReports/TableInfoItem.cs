/*
 * Places one widget in a TableInfoBand grid by its left, right, top and bottom cell indexes, while
 * InfoItemBase handles alignment and wrapping. The shorter constructors default alignment to Auto
 * and wrapping to No. All bounds are fixed once the item is constructed.
 */
using Forks.Utils;
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// TableBand中报表信息组件
    /// </summary>
    internal sealed class TableInfoItem : InfoItemBase
    {
        private readonly int mLeft;
        private readonly int mRight;
        private readonly int mTop;
        private readonly int mBottom;

        public TableInfoItem(int left, int right, int top, int bottom, Widget widget)
            : this(left, right, top, bottom, TextAlignMode.Auto, widget)
        {
        }

        public TableInfoItem(int left, int right, int top, int bottom, TextAlignMode align, Widget widget)
            : this(left, right, top, bottom, align, widget, WrapMode.No)
        {
        }

        /// <summary>
        /// Bounds are stored as given; nothing checks that left comes before right or top before
        /// bottom.
        /// </summary>
        public TableInfoItem(int left, int right, int top, int bottom, TextAlignMode align, Widget widget, WrapMode wrap)
            : base(align, widget, wrap)
        {
            mLeft = left;
            mRight = right;
            mTop = top;
            mBottom = bottom;
        }

        public int Left
        {
            get
            {
                return mLeft;
            }
        }

        public int Right
        {
            get
            {
                return mRight;
            }
        }

        public int Top
        {
            get
            {
                return mTop;
            }
        }

        public int Bottom
        {
            get
            {
                return mBottom;
            }
        }
    }

}
