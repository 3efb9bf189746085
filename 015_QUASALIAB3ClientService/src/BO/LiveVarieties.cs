using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 品种
    /// </summary>
    [Serializable]
    public class LiveVarieties : BaseInfo
    {

    }
}
