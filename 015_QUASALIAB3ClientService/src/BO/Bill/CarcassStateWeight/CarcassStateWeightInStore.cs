/*
 * Holds the details that one scanned in-store barcode yields, keyed by GradeAndWeight_ID. It has
 * the same shape as CarcassStateWeightByCode except that it carries State2Weight instead of
 * State1Weight. The livestock ID and name come from GradeAndWeight_Detail through a join on its
 * ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO.Bill.CarcassStateWeight
{
    /// <summary>
    /// 通过扫描入库二维码查询入库明细
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("GradeAndWeight_ID")]
    public class CarcassStateWeightInStore
    {
        /// <summary>
        /// Key field and the left side of both Join attributes, so the livestock values depend on
        /// this matching a GradeAndWeight_Detail ID.
        /// </summary>
        public long GradeAndWeight_ID { get; set; }

        /// <summary>
        /// Plain string column with no join.
        /// </summary>
        public string BarCode { get; set; }


        /// <summary>
        /// 生猪ID
        /// </summary>
        [Join("GradeAndWeight_ID", "ID")]
        [ReferenceTo(typeof(GradeAndWeight_Detail), "Livestock_ID")]
        public long? Livestock_ID { get; set; }

        /// <summary>
        /// 生猪名称
        /// </summary>
        [ReferenceTo(typeof(GradeAndWeight_Detail), "Livestock_Name")]
        [Join("GradeAndWeight_ID", "ID")]
        public string Livestock_Name { get; set; }

        /// <summary>
        /// 商品类型名称
        /// </summary>
        public string Product_Name { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Nubmber { get; set; }

        /// <summary>
        /// 当前状态的称重值
        /// </summary>
        public decimal? State2Weight { get; set; }

        /// <summary>
        /// 当前状态的时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
