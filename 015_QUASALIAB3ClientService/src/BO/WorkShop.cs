using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 车间
    /// </summary>
    [Serializable]
    public class WorkShop : BaseInfo
    {

    }
}
