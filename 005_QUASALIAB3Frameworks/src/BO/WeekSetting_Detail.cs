/*
 * One generated week of a week setting: its number, display name, and first and last day, linked
 * to the parent by WeekSetting_ID.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// WeekSettingBL fills these rows on insert, with WeekEnd set six days after WeekStart.
    /// </summary>
    [Serializable]
    [DFClass]
    [LogicName("周次设置_明细")]
    public class WeekSetting_Detail : Base
    {
        /// <summary>
        /// 周次设置ID
        /// </summary>
        public long WeekSetting_ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [LogicName("名称")]
        public string Name { get; set; }

        /// <summary>
        /// 周次
        /// </summary>
        [LogicName("周次")]
        public int Number { get; set; }

        /// <summary>
        /// 周起始日
        /// </summary>
        [LogicName("周起始日")]
        public DateTime WeekStart { get; set; }

        /// <summary>
        /// 周结束日
        /// </summary>
        [LogicName("周结束日")]
        public DateTime WeekEnd { get; set; }
    }
}
