using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 供应商
    /// </summary>
    [Serializable]
    public class Supplier : BaseInfo
    {
    }
}
