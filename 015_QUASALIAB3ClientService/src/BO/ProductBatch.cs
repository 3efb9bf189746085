using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 车间批次
    /// </summary>
    [KeyField("ID")]
    [BOClass]
    [Serializable]
    public class ProductBatch
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 名称 
        /// </summary>
        public string Name { get; set; }

    }
}
