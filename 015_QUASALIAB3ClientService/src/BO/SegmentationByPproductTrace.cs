/*
 * Trace row for one segmentation barcode that gathers goods, weight, production, in-store,
 * shipping, customer and vehicle details into a single persisted record. It derives from Base,
 * carries the DFClass attribute, and only holds data.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;
using System.Data;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    [DFClass]
    public class SegmentationByPproductTrace : Base
    {
        /// <summary>
        /// Set to DateTime.Now when the object is constructed, so a new row is time-stamped unless
        /// CreateTime is assigned later.
        /// </summary>
        private DateTime mCreateTime = DateTime.Now;
        /// <summary>
        /// Forces the column to SQL datetime rather than a mapper-chosen type.
        /// </summary>
        [DbColumn(DbType = SqlDbType.DateTime)]
        public DateTime CreateTime { get => mCreateTime; set => mCreateTime = value; }

        /// <summary>
        /// This column has no doc comment. The ID fields and all the time fields are nullable, so a
        /// trace can exist before those stages happen.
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
        /// 物料规格
        /// </summary>
        public string Goods_Spec { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 生产时间
        /// </summary>
        public DateTime? ProductTime { get; set; }
        /// <summary>
        /// 出货入库时间不为空且入库不存在视为出货记录
        /// </summary>
        public DateTime? InStoreTime { get; set; }
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? SendTime { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string Customer_Name { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 出货记录ID
        /// </summary>
        public long? B3SaleOutStore_ID { get; set; }
    }
}
