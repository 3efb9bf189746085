/*
 * Records one cache-table refresh plan: a parameter string, the target object type id, start and
 * execute times, and whether it ran and succeeded. CacheTablePlanBL is the business logic for
 * these records and is reached through a static instance built by BIFactory. Plans may share a
 * name, and Executed is added to the minimal property list. Rejoin puts an executed plan back in
 * line by clearing its execution state and saving only those columns.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.CacheTables
{
    using QUASALIA.B3Frameworks.BL;
    using QUASALIA.B3Frameworks.BO;
    using Forks.EnterpriseServices.BusinessInterfaces;
    using QUASALIA.B3Frameworks.Utils;

    /// <summary>
    /// 缓存表更新计划
    /// </summary>
    [Serializable]
    [LogicName("缓存更新计划")]
    public class CacheTablePlan : DomainBaseInfo
    {
        /// <summary>
        /// Read by the target table's updater; the user-month updater takes its first six
        /// characters as year and month.
        /// </summary>
        [DbColumn(Length = 1000)]
        [LogicName("参数")]
        public string Parameters { get; set; }
        [LogicName("开始执行时间")]
        public DateTime StartExecuteTime { get; set; }
        /// <summary>
        /// Null until the plan runs, and set back to null by Rejoin.
        /// </summary>
        [LogicName("执行时间")]
        public DateTime? ExecuteTime { get; set; }
        [DmoTypeIDFormat, DFDataKind("缓存对象类型")]
        [LogicName("计划目标")]
        public short TargetDmoTypeID { get; set; }
        [LogicName("执行成功")]
        public bool Success { get; set; }
        [LogicName("已执行")]
        public bool Executed { get; set; }
        [LogicName("失败原因")]
        public string FailReason { get; set; }
    }

    public class CacheTablePlanBL : DomainBaseInfoBL<CacheTablePlan>, ICacheTablePlanBL
    {
        /// <summary>
        /// Built once, when the type is first used, and shared by every caller of Instance.
        /// </summary>
        private static ICacheTablePlanBL mInstance = BIFactory.Create<ICacheTablePlanBL>();

        /// <summary>
        /// Takes the base list and appends Executed before returning it.
        /// </summary>
        protected override System.Collections.Generic.List<string> MinDmoProperties
        {
            get
            {
                var properties = base.MinDmoProperties;
                properties.Add("Executed");
                return properties;
            }
        }

        public static ICacheTablePlanBL Instance
        {
            get { return mInstance; }
        }

        protected override bool AllowSameName
        {
            get { return true; }
        }

        /// <summary>
        /// Throws when the plan has not run. Otherwise it clears Executed, ExecuteTime and
        /// FailReason and writes only those three columns, so Success and StartExecuteTime keep
        /// their last values.
        /// </summary>
        public void Rejoin(CacheTablePlan dmo)
        {
            if (!dmo.Executed)
            {
                throw new Exception("当前计划还没有被执行");
            }
            dmo.Executed = false;
            dmo.ExecuteTime = null;
            dmo.FailReason = null;
            this.Session.UpdateEntityProperties(dmo, "Executed",
                "ExecuteTime", "FailReason");
        }
    }
}
