using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 送货线路
    /// </summary>
    [Serializable]
    public class DeliverGoodsLine : BaseInfo
    {
       
    }
}
