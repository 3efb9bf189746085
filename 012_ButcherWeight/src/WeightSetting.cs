using System;

namespace ButcherWeight
{
    /// <summary>
    /// Serialized to XML; RateSet and BitSet are nullable so an unchosen value stays null and Save
    /// can reject it.
    /// </summary>
    public class WeightSetting
    {
        /// <summary>
        /// 称型号
        /// </summary>
        public String WeightSet { get; set; }
        /// <summary>
        /// Com
        /// </summary>
        public String ComSet { get; set; }
        /// <summary>
        /// 波特率设置
        /// </summary>
        public int? RateSet { get; set; }
        /// <summary>
        /// 数据位设置
        /// </summary>
        public int? BitSet { get; set; }
        /// <summary>
        /// 格式化字符
        /// </summary>
        public String Format { get; set; }
    }
}
