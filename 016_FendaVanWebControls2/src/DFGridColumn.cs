/*
 * Base class for the columns of a DataForm grid: each column renders one header cell, one detail
 * cell per data row and a summary string, and subclasses override these virtual hooks. The owning
 * DFGridBase supplies the alias table and the column-grouping switch. Header text passes through
 * Title and GetHeaderAlias, and when grouping is on, a '|' in that text splits it into stacked
 * header levels. The column also takes part in view state through IStateManager, forwarding to
 * protected virtual methods that do nothing here.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using System.Web.UI.WebControls;
using Forks.Utils.Collections;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// DataGird字段基类
    /// </summary>
    // 每一个column都被分配一个共有的ColIndex和独一无二的DataColumnIndex
    // ColIndex从左到右全局有效，DataColumnIndex在每个column内都从0开始
    public abstract class DFGridColumn : IStateManager
    {
        private bool mIsTrackingViewState;
        /// <summary>
        /// Fixed at construction; IsHeaderOwnerRender starts with the same value but can be changed
        /// later.
        /// </summary>
        private readonly bool mIsOwnerRender;

        /// <summary>
        /// 构造器
        /// </summary>
        protected DFGridColumn() { }
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="ownerRender">是否自行呈现？</param>
        protected DFGridColumn(bool ownerRender)
        {
            // The parameterless constructor leaves both flags false.
            IsHeaderOwnerRender = mIsOwnerRender = ownerRender;
        }

        /// <summary>
        /// DataGird控件
        /// </summary>
        internal virtual DFGridBase Owner { get; set; }

        /// <summary>
        /// 表头文字
        /// </summary>
        /// <remarks>
        /// 支持带竖线｜的文字，每个'｜'隔开的文字都会渲染在a split line
        /// </remarks>
        public virtual string HeaderText
        {
            get
            {
                return mHeaderText;
            }
            set
            {
                mHeaderText = value;
            }
        }
        private string mHeaderText = "";

        /// <summary>
        /// 表头字体颜色
        /// </summary>
        public string HeaderColor { get; set; }

        /// <summary>
        /// DataForm 字段
        /// </summary>
        internal virtual IDFField DFField { get { return null; } }

        /// <summary>
        /// 从左到右第几列
        /// </summary>
        internal int Index { get; set; }
        /// <summary>
        /// DataForm列的索引
        /// </summary>
        private int mDataColumnIndex = -1;

        /// <summary>
        /// DataForm列的索引
        /// </summary>
        internal int ColIndex { get; set; }

        // 合计计算模式
        public SumMode SumMode { get; set; }

        public AlignMode Align { get; set; }

        // 为简便编程而引入，处理Resource树的隐藏列。
        internal bool InternalHidden { get; set; }

        // 根据自己的Align确定水平布局方式
        internal virtual string HorizontalAlign
        {
            get
            {
                switch (Align)
                {
                    case AlignMode.Left:
                        return "left";
                    case AlignMode.Center:
                        return "center";
                    case AlignMode.Right:
                        return "right";
                    // Auto maps to an empty string, so no alignment is imposed.
                    case AlignMode.Auto:
                        return "";
                    // Values outside the declared enum members end in an ApplicationException
                    // after PCheck.UnknownEnumValue.
                    default:
                        PCheck.UnknownEnumValue(Align);
                        throw new ApplicationException("Internal error: b7e0cc87-d8da-4721-87c5-f7aa54071f40");
                }
            }
        }
        /// <summary>
        /// DataForm列的索引
        /// </summary>
        internal int DataColumnIndex
        {
            get
            {
                return mDataColumnIndex;
            }
            set
            {
                mDataColumnIndex = value;
            }
        }

        /// <summary>
        /// The text used by RenderHeader, GetSubTitle and MaxSubTitles; subclasses can override it
        /// to show something other than HeaderText.
        /// </summary>
        internal virtual string Title
        {
            get
            {
                return HeaderText;
            }
        }

        internal bool IsHeaderOwnerRender { get; set; }

        internal bool IsOwnerRender
        {
            get
            {
                return mIsOwnerRender;
            }
        }

        // 绘制Header的一个Cell，如果String.IsNullOrEmpty(HeaderText)返回的是带边框的空格
        internal virtual HtmlTableCell RenderHeader()
        {
            // InnerText is HTML-encoded by HtmlTableCell, and the text is the alias when the
            // owner's column set defines one.
            HtmlTableCell cell = new HtmlTableCell("th") { InnerText = GetHeaderAlias(Title) };
            if (!String.IsNullOrEmpty(HeaderColor))
                cell.Style.Add("color", HeaderColor);
            return cell;
        }
        /// <summary>
        /// 获取列头别名
        /// </summary>
        /// <param name="header">原列头名</param>
        /// <returns></returns>
        public string GetHeaderAlias(string header)
        {
            // Requires Owner to be set. An entry with a missing or empty Alias falls back to the
            // header: header Amount with alias Total returns Total, without an alias it returns
            // Amount.
            if (Owner.Set != null)
            {
                DFGridColumnSet colsSet = Owner.Set[header];
                if (colsSet != null && !string.IsNullOrEmpty(colsSet.Alias))
                    return colsSet.Alias;
            }
            return header;
        }
        // 绘制内容区的一个Cell，detailRowIndex从0开始
        internal virtual HtmlTableCell RenderDetail(int detailRowIndex)
        {
            // The base detail cell is empty; data columns override this.
            return new HtmlTableCell();
        }

        // 返回计算结果的字符串表示。Summary区绘制的内容。
        internal virtual string GetSummary()
        {
            return "";
        }

        /// <summary>
        /// 每级列标题按|分隔。
        /// </summary>
        internal string GetSubTitle(int level)
        {
            // With grouping off every level returns the full text, '|' included.
            if (!Owner.EnableColsGroup)
            {
                return GetHeaderAlias(Title);
            }
            else
            {
                // For the text Sales|Q1, level 0 gives Sales, level 1 gives Q1, and level 2 or
                // higher gives null.
                string[] subTitles = GetHeaderAlias(Title).Split('|');
                return subTitles.Length > level ? subTitles[level] : null;
            }
        }

        internal int MaxSubTitles
        {
            get
            {
                // Counts the '|'-separated parts: Sales|Q1 gives 2; with grouping off the count is
                // 1.
                return Owner.EnableColsGroup ? GetHeaderAlias(Title).Split('|').Length : 1;
            }
        }

        #region prefer width
        // 这个最初的设计是：用于调整列的宽度的
        // 但是，HTML的表格布局规定，任何列宽和表格宽度发生冲突，表格怎样都不能比指定的宽更宽(请参考结果)
        // 所以调试的结果看很难达到预期(表格最宽是中间一列被拉到最大)。
        // 为保留相关语义，设为internal，将来再进一步研究。

        private Unit mPreferWidth = Unit.Empty;

        internal Unit PreferWidth
        {
            get { return mPreferWidth; }
            set { mPreferWidth = value; }
        }
        #endregion

        // 设计参考原DataColumn.ViewState的实现
        // http://referencesource.microsoft.com/#System.Web/UI/WebControls/DataGrid.cs,a4cbf1638c055417,references

        #region IStateManager Members

        protected virtual void LoadViewState(object state)
        {
            // 无子类实现
        }

        /// <summary>
        /// Base columns keep no state, so null is saved.
        /// </summary>
        protected virtual object SaveViewState()
        {
            // 无子类实现
            return null;
        }

        protected virtual void TrackViewState()
        {
            // 无子类实现
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return mIsTrackingViewState; }
        }

        void IStateManager.LoadViewState(object state)
        {
            LoadViewState(state);
        }

        object IStateManager.SaveViewState()
        {
            return SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            // The flag is set before the subclass hook runs, so the hook already sees tracking as
            // on.
            mIsTrackingViewState = true;
            TrackViewState();
        }

        #endregion
    }
}
