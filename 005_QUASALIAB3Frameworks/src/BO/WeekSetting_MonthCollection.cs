/*
 * Typed collection of month rows, used by WeekSetting.MonthDetails.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public class WeekSetting_MonthCollection : DmoCollection<WeekSetting_Month>
    {
    }
}
