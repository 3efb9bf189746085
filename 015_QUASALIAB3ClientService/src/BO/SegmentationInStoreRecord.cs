using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;
using System.Data;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 入库记录表
    /// </summary>
    [Serializable]
    [DFClass]
    public class SegmentationInStoreRecord : Base
    {
        /// <summary>
        /// CreateTime is labelled production date but starts as construction time, so it only
        /// reflects production when the caller assigns it. The SQL datetime column rounds to about
        /// 3 ms and cannot hold dates before 1753.
        /// </summary>
        private DateTime mCreateTime = DateTime.Now;
        /// <summary>
        /// 生产日期
        /// </summary>
        [DbColumn(DbType = SqlDbType.DateTime)]
        public DateTime CreateTime { get => mCreateTime; set => mCreateTime = value; }
        /// <summary>
        /// 分割二维码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long Goods_ID { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string Goods_Name { get; set; }
        /// <summary>
        /// 物料规格
        /// </summary>
        public string Goods_Spec { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 库房ID
        /// </summary>
        public long? Store_ID { get; set; }
        /// <summary>
        /// 库房名称
        /// </summary>
        public string Store_Name { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName { get; set; }
    }
}
