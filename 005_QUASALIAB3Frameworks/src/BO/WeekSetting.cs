/*
 * Yearly week setting for a domain. It holds a required year plus one-to-many week rows and month
 * rows, each joined back to it through WeekSetting_ID.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [DFClass]
    [LogicName("周次设置")]
    public class WeekSetting : DomainBaseInfo
    {
        /// <summary>
        /// Both collections are created with the object and exposed only through getters, so
        /// callers fill them in place rather than replacing them.
        /// </summary>
        private readonly WeekSetting_DetailCollection _details = new WeekSetting_DetailCollection();
        private readonly WeekSetting_MonthCollection _MonthDetails = new WeekSetting_MonthCollection();

        /// <summary>
        /// 年份
        /// </summary>
        [LogicName("年份")]
        [DFNotEmpty]
        public int? Year { get; set; }

        [OneToMany(typeof(WeekSetting_Detail), "ID")]
        [Join("ID", "WeekSetting_ID")]
        public WeekSetting_DetailCollection Details
        {
            get { return _details; }
        }

        [OneToMany(typeof(WeekSetting_Month), "ID")]
        [Join("ID", "WeekSetting_ID")]
        public WeekSetting_MonthCollection MonthDetails
        {
            get { return _MonthDetails; }
        }
    }
}
