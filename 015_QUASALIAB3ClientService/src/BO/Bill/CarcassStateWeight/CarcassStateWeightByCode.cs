/*
 * Holds what one scanned barcode yields, keyed by GradeAndWeight_ID, with the State1 weight and
 * its time. The livestock ID and name are not columns of their own: they come from
 * GradeAndWeight_Detail, joined by matching GradeAndWeight_ID to that type's ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO.Bill.CarcassStateWeight
{
    /// <summary>
    /// 通过直接扫描二唯码，获取处理信息
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("GradeAndWeight_ID")]
    public class CarcassStateWeightByCode
    {
        /// <summary>
        /// Key field and the left side of both Join attributes, so the livestock values depend on
        /// this matching a GradeAndWeight_Detail ID.
        /// </summary>
        public long GradeAndWeight_ID { get; set; }

        /// <summary>
        /// Plain string column with no join; nothing here ties it to the key.
        /// </summary>
        public string BarCode { get; set; }


        /// <summary>
        /// 生猪ID
        /// </summary>
        [ReferenceTo(typeof(GradeAndWeight_Detail), "Livestock_ID")]
        [Join("GradeAndWeight_ID", "ID")]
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
        public decimal? State1Weight { get; set; }

        /// <summary>
        /// 当前状态的时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
