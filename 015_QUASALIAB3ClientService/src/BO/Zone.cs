using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 片区
    /// </summary>
    [Serializable]
    public class Zone : BaseInfo
    {
        
    }
}
