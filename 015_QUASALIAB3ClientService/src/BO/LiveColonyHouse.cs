using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 栏舍
    /// </summary>
    [Serializable]
    public class LiveColonyHouse : BaseInfo
    {

    }
}
