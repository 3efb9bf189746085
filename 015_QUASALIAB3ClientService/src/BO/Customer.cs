using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 客户
    /// </summary>
    [Serializable]
    public class Customer : BaseInfo
    {
    }
}
