using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 生产任务单
    /// 注意：企业服务中的所有成员必须要有setter和getter方法，否则AutoMapper无法转换。
    /// </summary>
    [Serializable]
    [BOClass]
    [DFClass]
    [KeyField("ID", KeyGenType.InitiativeInsert)]
    public class ProductTask
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 加工批次
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long Goods_ID { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string Goods_Name { get; set; }
        /// <summary>
        /// 开始量
        /// </summary>
        public decimal Number { get; set; }
        /// <summary>
        /// 当前量
        /// </summary>
        public decimal SecondNumber { get; set; }
    }
}
