using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;


namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 车辆
    /// </summary>
    [Serializable]
    public class Car : BaseInfo
    {
    }
}
