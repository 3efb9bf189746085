/*
 * Approval states as typed codes: pending 0, approved 1, returned 2, deleted 3, closed 4.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    /// <summary>
    /// Serves only as the type argument of its own fields.
    /// </summary>
    public sealed class 审批状态
    {
        public static readonly NamedValue<审批状态> 待审批 = new NamedValue<审批状态>(0);
        public static readonly NamedValue<审批状态> 已审批 = new NamedValue<审批状态>(1);
        public static readonly NamedValue<审批状态> 已退回 = new NamedValue<审批状态>(2);
        public static readonly NamedValue<审批状态> 已删除 = new NamedValue<审批状态>(3);
        public static readonly NamedValue<审批状态> 已关闭 = new NamedValue<审批状态>(4);
    }
}
