using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 货主
    /// </summary>
    [Serializable]
    public class Farmer : BaseInfo
    {

    }
}
