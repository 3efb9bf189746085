/*
 * Weighing record for one segmented item, holding its barcode, goods, weight, processing batch,
 * gun number, marker and creator. IsInStored starts false in code and in the database default, so
 * a newly weighed item counts as not yet stored.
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
    public class SegmentationWeightRecord : Base
    {
        /// <summary>
        /// Initialised to DateTime.Now at construction, so each new record gets its creation moment
        /// without caller input.
        /// </summary>
        private DateTime mCreateTime = DateTime.Now;
        /// <summary>
        /// Mapped explicitly to SQL datetime.
        /// </summary>
        [DbColumn(DbType = SqlDbType.DateTime)]
        public DateTime CreateTime { get => mCreateTime; set => mCreateTime = value; }

        /// <summary>
        /// This column has no doc comment; Goods_ID here is non-nullable, so every weighing names a
        /// goods item.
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
        /// 加工批次
        /// </summary>
        public string ProductBatch { get; set; }
        /// <summary>
        /// 枪号
        /// </summary>
        public string CardBarCode { get; set; }
        /// <summary>
        /// 标识
        /// </summary>
        public string BiaoShi { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 是否入库
        /// </summary>
        [DbColumn(DefaultValue = false)]
        public bool IsInStored { get; set; } = false;
    }
}
