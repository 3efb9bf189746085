using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using Forks.Utils;
using QUASALIA.B3ClientService.NamedValueTemplate;


namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 胴体流转综合视图
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("GradeAndWeight_ID")]
    public class CarcassStateWeight
    {
        /// <summary>
        /// ID
        /// </summary>
        public long GradeAndWeight_ID { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public long? Code { get; set; }

        /// <summary>
        /// 商品类型ID
        /// </summary>
        public long? Product_ID { get;set;}

        /// <summary>
        /// 商品类型
        /// </summary>
        public string Product_Name { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Nubmber { get;set;}

        /// <summary>
        /// 半胴称重值
        /// </summary>
        public decimal? State1Weight { get; set; }

        /// <summary>
        /// 半胴称重时间
        /// </summary>
        public DateTime? State1WeightTime { get; set; }

        /// <summary>
        /// 修割皮称重值
        /// </summary>
        public decimal? State2Weight { get;set;}

        /// <summary>
        /// 修割皮称重时间
        /// </summary>
        public DateTime? State2WeightTime { get; set; }

        /// <summary>
        /// 预冷称重值
        /// </summary>
        public decimal? State3Weight { get; set; }

        /// <summary>
        /// 预冷称重时间
        /// </summary>
        public DateTime? State3WeightTime { get; set; }

        /// <summary>
        /// 分割后称重值
        /// </summary>
        public decimal? State4Weight { get; set; }

        /// <summary>
        /// 分割后称重时间
        /// </summary>
        public DateTime? State4WeightTime { get; set; }

        /// <summary>
        /// 分割入库称重值
        /// </summary>
        public decimal? State5Weight { get; set; }

        /// <summary>
        /// 分割入库称重时间
        /// </summary>
        public DateTime? State5WeightTime { get; set; }

        /// <summary>
        /// 当前状态
        /// </summary>
        public NamedValue<胴体状态>? CurrentState { get;set;}

        /// <summary>
        /// 当前状态的称重值
        /// </summary>
        public decimal? CurrentWeight { get; set; }

        /// <summary>
        /// 当前状态的时间
        /// </summary>
        public DateTime? Time { get; set; }
    }
}
