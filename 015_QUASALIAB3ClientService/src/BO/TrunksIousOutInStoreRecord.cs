using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 入库记录表
    /// </summary>
    [Serializable]
    [DFClass]
    public class TrunksIousOutInStoreRecord : ClientSyncBase
    {
        /// <summary>
        /// 分割二维码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long? Goods_ID { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string Goods_Name { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int Number { get; set; } = 1;
        /// <summary>
        /// 重量
        /// </summary>
        public decimal? Weight { get; set; }
        /// <summary>
        /// 胴体部位
        /// </summary>
        public string CarcassStatus { get; set; }
        /// <summary>
        /// 是否提交
        /// </summary>
        public bool? IsSubmited { get; set; }
        /// <summary>
        /// 损耗重量
        /// </summary>
        public decimal? LossWeight { get; set; }
    }
}
