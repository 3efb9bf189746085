/*
 * Carries one query's answer to the grid: the total row count, the rows for the requested range,
 * the type info that describes them, an optional summary object and optional default column
 * settings. The shorter constructors chain to the longest one, passing null for the summary and
 * the column settings, and every property is set only there.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DataGrids;
using System.Collections;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 查询结果集
    /// </summary>
    [Serializable]
    public class QueryResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public QueryResult(long total, IList data, IDFInfo dfInfo)
            : this(total, data, dfInfo, null)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public QueryResult(long total, IList data, IDFInfo dfInfo, object sumData)
            : this(total, data, dfInfo, sumData, null)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public QueryResult(long total, IList data, IDFInfo dfInfo, object sumData,
            IList<DFGridColumnSet> gridSet)
        {
            //保存
            TotalRows = total;
            Data = data;
            DFInfo = dfInfo;
            // SumData and GridSet are null when a shorter constructor was used, so readers must
            // handle null.
            SumData = sumData;
            GridSet = gridSet;
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public long TotalRows { get; private set; }

        /// <summary>
        /// 获取数据实例
        /// </summary>
        public IList Data { get; private set; }

        /// <summary>
        /// 获取类型信息
        /// </summary>
        public IDFInfo DFInfo { get; private set; }

        /// <summary>
        /// 获取合计数据
        /// </summary>
        public object SumData { get; private set; }

        /// <summary>
        /// 获取默认的输出字段设置
        /// </summary>
        public IList<DFGridColumnSet> GridSet { get; private set; }
    }
}
