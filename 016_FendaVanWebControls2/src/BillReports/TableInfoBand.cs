using System;
using System.Collections.ObjectModel;
using System.Web.UI.WebControls;
using System.Web.UI;

using Forks.Utils;
using Forks.Drawing;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 绝对表格Band
    /// </summary>
    public class TableInfoBand : CacheableBand
    {
        /// <summary>
        /// 列数
        /// </summary>
        readonly int mCols;

        /// <summary>
        /// 行数
        /// </summary>
        readonly int mRows;

        /// <summary>
        /// 表格线条选项
        /// </summary>
        TableLineOptions mLineOptions;

        /// <summary>
        /// 表格项
        /// </summary>
        internal readonly Collection<TableInfoItem> mItems = new Collection<TableInfoItem>();

        /// <summary>
        /// TableInfoBand的构造函数
        /// </summary>
        /// <param name="cols"></param>
        /// <param name="rows"></param>
        public TableInfoBand(int cols, int rows)
        {
            mCols = cols;
            mRows = rows;
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int Cols
        {
            get { return mCols; }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int Rows
        {
            get { return mRows; }
        }

        /// <summary>
        /// 表格线条选项
        /// </summary>
        public TableLineOptions LineOptions
        {
            get { return mLineOptions; }
            set { mLineOptions = value; }
        }

        /// <summary>
        /// 添加文本标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        public void AddTextLabel(int left, int right, int top, int bottom, string text)
        {
            // -1 is passed as the expected width when none is given.
            AddTextLabel(left, right, top, bottom, text, -1);
        }

        /// <summary>
        /// 添加文本标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        /// <param name="expectedWidth"></param>
        public void AddTextLabel(int left, int right, int top, int bottom,
            string text, int expectedWidth)
        {
            // Labels default to right alignment, while values default to Auto.
            AddTextLabel(left, right, top, bottom, text,
                expectedWidth, TextAlignMode.Right);
        }

        /// <summary>
        /// 添加文本标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        /// <param name="expectedWidth"></param>
        /// <param name="align"></param>
        public void AddTextLabel(int left, int right, int top, int bottom,
            string text, int expectedWidth, TextAlignMode align)
        {
            AddTextLabel(left, right, top, bottom, text, expectedWidth,
                align, Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加文本标签
        /// </summary>
        /// <param name="left">列数</param>
        /// <param name="right">列数</param>
        /// <param name="top">行数</param>
        /// <param name="bottom">行数</param>
        /// <param name="text"></param>
        /// <param name="expectedWidth">预期宽度</param>
        /// <param name="align"></param>
        /// <param name="font">字体</param>
        public void AddTextLabel(int left, int right, int top, int bottom, string text,
            int expectedWidth, TextAlignMode align, Font font)
        {
            AddItem(new TableInfoItem(
                left, right, top, bottom, align,
                TextWidget.CreateLabel(text, expectedWidth, font)));
        }

        /// <summary>
        /// 添加文本值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        public void AddTextValue(int left, int right, int top, int bottom, string text)
        {
            AddTextValue(left, right, top, bottom, text, TextAlignMode.Auto);
        }

        /// <summary>
        /// 添加文本值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        /// <param name="align"></param>
        public void AddTextValue(int left, int right, int top, int bottom,
            string text, TextAlignMode align)
        {
            AddTextValue(left, right, top, bottom, text, align,
                Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加文本值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="text"></param>
        /// <param name="align"></param>
        /// <param name="font"></param>
        public void AddTextValue(int left, int right, int top, int bottom,
            string text, TextAlignMode align, Font font)
        {
            AddItem(new TableInfoItem(left, right, top, bottom, align, new TextWidget(text, font)));
        }

        /// <summary>
        /// 添加内容
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="prompt"></param>
        /// <param name="text"></param>
        public void AddText(int left, int right, int top, int bottom, string prompt, string text)
        {
            AddText(left, right, top, bottom, prompt, text, -1);
        }

        /// <summary>
        /// 添加内容
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="prompt"></param>
        /// <param name="text"></param>
        /// <param name="expectedWidth"></param>
        public void AddText(int left, int right, int top, int bottom,
            string prompt, string text, int expectedWidth)
        {
            AddText(left, right, top, bottom, prompt, text, expectedWidth, Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加内容
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="prompt"></param>
        /// <param name="text"></param>
        /// <param name="expectedWidth"></param>
        /// <param name="font"></param>
        public void AddText(int left, int right, int top, int bottom,
            string prompt, string text, int expectedWidth, Font font)
        {
            // This overload takes no alignment; the prompt and the text share one widget.
            AddItem(new TableInfoItem(left, right, top, bottom,
                TextWidget.Create(prompt, text, expectedWidth, font)));
        }

        /// <summary>
        /// 添加Band
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="b"></param>
        public void AddBand(int left, int right, int top, int bottom, Band b)
        {
            AddBand(left, right, top, bottom, b, TextAlignMode.Auto);
        }

        /// <summary>
        /// 添加Band
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="b"></param>
        /// <param name="align"></param>
        public void AddBand(int left, int right, int top, int bottom, Band b, TextAlignMode align)
        {
            AddItem(new TableInfoItem(left, right, top, bottom, align, b));
        }

        internal void AddItem(TableInfoItem item)
        {
            mItems.Add(item);
        }

        /// <summary>
        /// Children inherit this band's styles only after the band has merged its own from the
        /// parent.
        /// </summary>
        internal override void MergeStyles(Widget parent)
        {
            base.MergeStyles(parent);

            foreach (TableInfoItem item in mItems) item.Widget.MergeStyles(this);
        }

        /// <summary>
        /// An empty layout means Table. Any other RepeatLayout name drops the grid and appends the
        /// widgets in insertion order, ignoring bounds and alignment.
        /// </summary>
        internal override System.Web.UI.Control doCreateControl(BillReport report)
        {
            RepeatLayout rlayout = RepeatLayout.Table;
            if (!string.IsNullOrEmpty(layout)) 
                rlayout = (RepeatLayout)Enum.Parse(typeof(RepeatLayout), layout);

            if (rlayout == RepeatLayout.Table)
            {
                TableLayoutPanel table;
                // The Grid flag adds grid lines; both branches expand to full width with
                // equal-width columns.
                if ((LineOptions & TableLineOptions.Grid) != 0)
                {
                    table = new TableLayoutPanel(mCols, mRows,
                        TableLayoutFlags.Expand | TableLayoutFlags.EqualWidth | TableLayoutFlags.GridLine, 0);
                }
                else
                {
                    table = new TableLayoutPanel(mCols, mRows,
                        TableLayoutFlags.Expand | TableLayoutFlags.EqualWidth);
                }

                foreach (TableInfoItem item in mItems)
                {
                    TableInfoItem ti = item;
                    TableLayoutOption option = new TableLayoutOption(ToHtmlAlign(ti.Align), VerticalAlign.Top);
                    option.Wrap = (ti.Wrap == WrapMode.Wrap);

                    // Cell coordinates are passed as left, right, top, bottom in column and row
                    // units, matching the AddXxx parameter order.
                    table.Add(ti.Left, ti.Right, ti.Top, ti.Bottom, ti.Widget.CreateControls(report), option);
                }
                return table;
            }
            else
            {
                PlaceHolder holder = new PlaceHolder();
                foreach (TableInfoItem item in mItems)
                {
                    TableInfoItem ti = item;

                    holder.Controls.Add(ti.Widget.CreateControls(report));
                }
                return holder;
            }
        }

        public string layout { get; set; }
    }
}
