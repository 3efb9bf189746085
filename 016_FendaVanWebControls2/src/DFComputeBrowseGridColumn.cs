using System;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 计算型列数据源
    /// </summary>
    public class DFComputeEventArgs : EventArgs
    {
        /// <summary>
        /// 当前列对应的数据对象
        /// </summary>
        private DFDataRow mRow;
        /// <summary>
        /// 返回结果
        /// </summary>
        private string mResult;
        /// <summary>
        /// 初始化DFComputeEventArgs
        /// </summary>
        /// <param name="row"></param>
        public DFComputeEventArgs(DFDataRow row)
        {
            // The row is fixed here; handlers only read Row and set Result.
            mRow = row;
        }

        /// <summary>
        /// 当前列对应的数据对象
        /// </summary>
        public DFDataRow Row
        {
            get
            {
                return mRow;
            }
        }
        /// <summary>
        /// 返回结果
        /// </summary>
        public string Result
        {
            get
            {
                // Stays null unless a handler sets it, which leaves the cell text empty.
                return mResult;
            }
            set
            {
                mResult = value;
            }
        }
    }

    /// <summary>
    /// 计算型列<br/>
    /// 此列可以添加到BrowseGrid列的定义，可以呈现计算的数据，开发者需要传入计算方法作为格式化方式<br/>
    /// 实现自定义格式化， 可以对对象进行运算，绑定等操作<br/>
    /// </summary>
    public class DFComputeBrowseGridColumn : DFBrowseGridExtColumn
    {
        /// <summary>
        /// Computes the text of each data row's cell.
        /// </summary>
        private EventHandler<DFComputeEventArgs> mFunc;
        /// <summary>
        /// Computes the summary row text; it is null when no summary is wanted.
        /// </summary>
        private EventHandler<DFComputeEventArgs> mSumFunc;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="header"></param>
        /// <param name="func">计算方法所对应的列</param>
        public DFComputeBrowseGridColumn(string header, EventHandler<DFComputeEventArgs> func)
            : this(header,func,null)
        {   
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="header"></param>
        /// <param name="func">每个数据行的计算方法所对应的列</param>
        /// <param name="sumFunc">统计行的计算方法所对应的列</param>
        public DFComputeBrowseGridColumn(string header, EventHandler<DFComputeEventArgs> func, EventHandler<DFComputeEventArgs> sumFunc)
        {
            base.HeaderText = header;
            mFunc = func;
            mSumFunc = sumFunc;
            // A summary function switches the column to Sum mode so the grid asks it for a
            // summary.
            if (sumFunc != null)
                SumMode = SumMode.Sum;
            IsHeaderOwnerRender = false;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        public override void BuildCell(DFDataRow row, HtmlTableCell cell)
        {
            // InnerText encodes the handler's result, so markup in Result shows as text.
            cell.InnerText = CustomFormat(mFunc, row);
            cell.Align = HorizontalAlign;
        }

        /// <summary>
        /// 进行格式化
        /// </summary>
        /// <param name="func"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string CustomFormat(EventHandler<DFComputeEventArgs> func, DFDataRow row)
        {
            // A fresh args object per call keeps one row's Result from leaking into the next.
            DFComputeEventArgs e = new DFComputeEventArgs(row);
            if (func != null)
                func(this, e);

            return e.Result;
        }

        /// <summary>
        /// 得到统计行
        /// </summary>
        /// <returns></returns>
        internal override string GetSummary()
        {
            // The summary is computed against the grid's SumRow. Owner must be a DFBrowseGrid.
            return CustomFormat(mSumFunc, ((DFBrowseGrid)Owner).CurrentData.Data.SumRow);
        }
    }
}
