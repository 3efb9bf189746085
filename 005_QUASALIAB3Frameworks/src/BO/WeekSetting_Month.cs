/*
 * One month row of a week setting, holding the month number and a display name that WeekSettingBL
 * builds from the year and month, linked to the parent by WeekSetting_ID.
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
    [LogicName("周次设置_明细")]
    public class WeekSetting_Month : Base
    {
        /// <summary>
        /// 周次设置ID
        /// </summary>
        public long WeekSetting_ID { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        [LogicName("月份")]
        public string Name { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        [LogicName("月份")]
        public int Month { get; set; }
    }

}
