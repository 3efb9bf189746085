using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 仓库
    /// </summary>
    [Serializable]
    public class Store : BaseInfo
    {
    }
}
