using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 收购类型
    /// </summary>
    [BOClass]
    [Serializable]
    public class PurchaseType
    {
        /// <summary>
        /// ID
        /// </summary>
        public short ID { get; set; }

        /// <summary>
        /// 名称 
        /// </summary>
        public string Name { get; set; }

    }
}
