using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 白条类型
    /// </summary>
    [Serializable]
    public class WhiteBar: BaseInfo
    {
    }
}
