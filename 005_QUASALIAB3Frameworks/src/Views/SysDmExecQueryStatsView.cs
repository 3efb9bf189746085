/*
 * Defines a view over SQL Server's cached query statistics: creation and last execution times, run
 * count, and CPU time figures for each plan, with its statement text. CreateView supplies raw SQL
 * that joins sys.dm_exec_query_stats to sys.dm_exec_sql_text through CROSS APPLY. Each property
 * name matches a column name or alias in that SELECT.
 */
using System;
using System.Linq;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.Views
{
    [MapToView]
    [DFClass]
    public class SysDmExecQueryStatsView : ICreateView
    {
        #region ICreateView

        public ISqlDom CreateView()
        {
            // The DMV reports worker time in microseconds, so dividing by 1000 gives milliseconds.
            // The average uses integer arithmetic: 5,000,000 µs over 4 runs gives 5,000,000/4/1000
            // = 1250 ms, and any fraction is dropped.
            var sql = @"select qs.creation_time,
qs.last_execution_time,
qs.execution_count,
qs.total_worker_time/1000 as total_worker_time,
qs.total_worker_time/qs.execution_count/1000 as avg_worker_time,
qs.last_worker_time/1000 as last_worker_time,
qs.min_worker_time/1000 as min_worker_time ,
qs.max_worker_time/1000 as max_worker_time,
st.text 
 from sys.dm_exec_query_stats as qs
cross apply sys.dm_exec_sql_text(qs.sql_handle) as st";

            // The SQL is passed through verbatim. Reading these dynamic management views requires
            // the VIEW SERVER STATE permission on the server.
            return ViewUtil.CreateSqlDomBySql(sql);
        }

        #endregion
        #region Constructor

        public SysDmExecQueryStatsView()
        {
        }

        #endregion
        #region param

        private DateTime creation_timeField;

        [LogicName("创建时间")]
        public DateTime creation_time
        {
            get { return this.creation_timeField; }
            set { this.creation_timeField = value; }
        }

        private DateTime last_execution_timeField;

        [LogicName("最后执行时间")]
        public DateTime last_execution_time
        {
            get { return this.last_execution_timeField; }
            set { this.last_execution_timeField = value; }
        }

        /// <summary>
        /// long matches the bigint execution_count column.
        /// </summary>
        private long execution_countField;

        [LogicName("执行次数")]
        public long execution_count
        {
            get { return this.execution_countField; }
            set { this.execution_countField = value; }
        }

        /// <summary>
        /// This value is in milliseconds, already divided in the SQL, not the DMV's raw
        /// microseconds; the other worker time properties work the same way.
        /// </summary>
        private long total_worker_timeField;

        [LogicName("CPU时间总量(毫秒)")]
        public long total_worker_time
        {
            get { return this.total_worker_timeField; }
            set { this.total_worker_timeField = value; }
        }

        private long avg_worker_timeField;

        [LogicName("平均CPU时间(毫秒)")]
        public long avg_worker_time
        {
            get { return this.avg_worker_timeField; }
            set { this.avg_worker_timeField = value; }
        }

        private long last_worker_timeField;

        [LogicName("上次CPU时间(毫秒)")]
        public long last_worker_time
        {
            get { return this.last_worker_timeField; }
            set { this.last_worker_timeField = value; }
        }

        private long min_worker_timeField;

        [LogicName("最小CPU时间(毫秒)")]
        public long min_worker_time
        {
            get { return this.min_worker_timeField; }
            set { this.min_worker_timeField = value; }
        }

        private long max_worker_timeField;

        [LogicName("最大CPU时间(毫秒)")]
        public long max_worker_time
        {
            get { return this.max_worker_timeField; }
            set { this.max_worker_timeField = value; }
        }

        /// <summary>
        /// This is the text behind the plan's sql_handle, which can be the whole batch rather than
        /// a single statement.
        /// </summary>
        private string textField;

        [LogicName("执行语句")]
        public string text
        {
            get { return this.textField; }
            set { this.textField = value; }
        }
        #endregion

    }
}
