/*
 * Document states as typed codes whose numbers are not consecutive.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    public sealed class 单据状态
    {
        public static readonly NamedValue<单据状态> 未审核 = new NamedValue<单据状态>(0);
        public static readonly NamedValue<单据状态> 已作废 = new NamedValue<单据状态>(1);
        /// <summary>
        /// After 0 and 1 the codes jump to 20 and 30, so no code range can be assumed.
        /// </summary>
        public static readonly NamedValue<单据状态> 已审核 = new NamedValue<单据状态>(20);
        public static readonly NamedValue<单据状态> 已完毕 = new NamedValue<单据状态>(30);

    }
}
