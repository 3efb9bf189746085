/*
 * Defines a per-user, per-month cache table of operation counts and the updater that rebuilds one
 * month of it from OperationLog. The CacheTable attribute ties the updater to the table, and a
 * CacheTablePlan supplies the month in its Parameters. Each update first deletes that month's
 * rows. It then runs one grouped query over the month's log entries and inserts the results
 * straight into the table.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.CacheTables
{
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using FendaVan.WebPluginFramework;

    /// <summary>
    /// Rows are keyed by the pair User_ID and Month. Month holds the yyyyMM text and may not be
    /// null.
    /// </summary>
    [Serializable]
    [KeyField("User_ID")]
    [KeyField("Month")]
    public abstract class User_Month_CacheTableBase
    {
        public long User_ID { get; set; }
        [DbColumn(AllowNull = false)]
        public string Month { get; set; }
    }

    /// <summary>
    /// 用户月系统使用情况
    /// </summary>
    [Serializable]
    [LogicName("用户月缓存表")]
    [DFClass]
    [BOClass]
    [DmoTypeID(128, (byte)9)]
    [CacheTable(typeof(User_Month_CacheTable_Updater))]
    public class User_Month_CacheTable : User_Month_CacheTableBase
    {
        [LogicName("审核次数")]
        public int CheckCount { get; set; }
        [LogicName("登录次数")]
        public int LoginCount { get; set; }
        [LogicName("新建次数")]
        public int NewCount { get; set; }
        [LogicName("失败次数")]
        public int FailCount { get; set; }

        private class User_Month_CacheTable_Updater : ICacheTableUpdater
        {
            /// <summary>
            /// Builds IFNULL(SUM(CASE Operate WHEN operate THEN 1 ELSE NULL END), 0), cast to int.
            /// Each log row with that operation adds one, and a user with none gets 0 instead of
            /// null.
            /// </summary>
            private static IDQExpression OperateCountExpresson(string operate)
            {
                return DQExpression.IfNull
                    (DQExpression.Sum(DQExpression.SimpleCase(
                        DQExpression.Field("Operate"),
                        DQExpression.Value(operate),
                        DQExpression.ConstValue(1),
                        DQExpression.NULL
                    )), DQExpression.ConstValue(0)).ECastType<int>();

            }
            #region ICacheTableUpdater 成员

            public void Update(CacheTablePlan plan)
            {
                // The first four characters are the year and the next two are the month. Fewer
                // than six characters, or non-digits, make Substring or int.Parse throw before
                // anything is deleted.
                int year = int.Parse(plan.Parameters.Substring(0, 4));
                int month = int.Parse(plan.Parameters.Substring(4, 2));
                DateTime start = new DateTime(year, month, 1);
                // end is the last day of the month. The query uses end plus one day as an
                // exclusive bound, so entries at any time on that last day are still counted.
                DateTime end = start.AddMonths(1).AddDays(-1);
                // Deleting the month first means running the same plan again replaces its rows
                // instead of clashing with the composite key.
                var dqDelete = new DQDeleteDom(typeof(User_Month_CacheTable));
                // The yyyyMM key, used both to pick rows for deletion and as the constant Month
                // value inserted.
                var s = start.ToString("yyyyMM");
                dqDelete.Where.Conditions.Add(DQCondition.EQ("Month", s));
                dqDelete.EExecute();
                DQueryDom dq = new DQueryDom(new JoinAlias(typeof(OperationLog)));
                dq.Where.Conditions.Add(DQCondition.GreaterThanOrEqual(
                    "Time", start));
                dq.Where.Conditions.Add(DQCondition.LessThan(
                    "Time", end.AddDays(1)));
                dq.Columns.Add(DQSelectColumn.Field("UserID"));
                // One row per user with at least one log entry in the month; users with no entries
                // get no row.
                dq.GroupBy.Expressions.Add(DQExpression.Field("UserID"));
                dq.Columns.Add(DQSelectColumn.Create(DQExpression.Value(s), "Month"));
                dq.Columns.Add(DQSelectColumn.Create(OperateCountExpresson("审核"), "CheckCount"));
                dq.Columns.Add(DQSelectColumn.Create(OperateCountExpresson("登录"), "LoginCount"));
                dq.Columns.Add(DQSelectColumn.Create(OperateCountExpresson("新建"), "NewCount"));
                // Adds one for every log row whose Success is not true, so rows with a false or
                // null Success both count as failures; 0 when there are none.
                var failCountExpresson = DQExpression.IfNull
                    (DQExpression.Sum(DQExpression.LogicCase
                        (DQExpression.EQ(DQExpression.Field("Success"), DQExpression.ConstValue(true)),
                         DQExpression.NULL,
                         DQExpression.ConstValue(1)
                    )), DQExpression.ConstValue(0)).ECastType<int>();
                dq.Columns.Add(DQSelectColumn.Create(failCountExpresson, "FailCount"));
                // These target columns pair with the select columns by position: UserID, then the
                // Month constant, then the four counts.
                var dqInsert = new DQInsertSelectDom(typeof(User_Month_CacheTable), dq)
                {
                    Columns = { "User_ID", "Month", "CheckCount", "LoginCount", "NewCount", "FailCount" }
                };
                dqInsert.EExecute();
            }

            #endregion
        }
    }
}
