/*
 * Abstract base on top of Base for goods lines: goods code and name, main and secondary
 * quantities, quote unit and quantity, main and secondary units, and unit ratio fields, each
 * labelled through LogicName and holding no logic.
 */
namespace QUASALIA.B3ClientService.BO
{
    using QUASALIA.B3Frameworks.BO;
    using Forks.EnterpriseServices;
    using Forks.EnterpriseServices.DomainObjects2;
    using System.Runtime.CompilerServices;

    public abstract class GoodsDetail : Base
    {
        [LogicName("存货编码")]
        public string Goods_Code { get; set; }

        [LogicName("存货")]
        public string Goods_Name { get; set; }

        [LogicName("主数量")]
        public decimal? Number { get; set; }

        [LogicName("辅数量")]
        public decimal? SecondNumber { get; set; }

        [LogicName("报价单位")]
        public string Unit { get; set; }

        [LogicName("报价数量")]
        public decimal? UnitNum { get; set; }

        /// <summary>
        /// Non-nullable, and DbColumn gives the column a default of 1, unlike the nullable quantity
        /// fields.
        /// </summary>
        [LogicName("主单位比率"), DbColumn(DefaultValue=1)]
        public decimal LeftRatio { get; set; }

        /// <summary>
        /// Non-nullable with the same default of 1 as LeftRatio.
        /// </summary>
        [LogicName("辅单位比率"), DbColumn(DefaultValue=1)]
        public decimal RightRatio { get; set; }

        [LogicName("主单位")]
        public string Goods_MainUnit { get; set; }

        [LogicName("辅单位")]
        public string Goods_SecondUnit { get; set; }

        [LogicName("主辅转换方向")]
        public string Goods_UnitConvertDirection { get; set; }

        /// <summary>
        /// Nullable with no default, unlike LeftRatio and RightRatio.
        /// </summary>
        [LogicName("主辅换算主单位比例")]
        public decimal? Goods_MainUnitRatio { get; set; }

        [LogicName("主辅换算辅单位比例")]
        public decimal? Goods_SecondUnitRatio { get; set; }
    }
}
