/*
 * Who may edit a document once it has entered a workflow: nobody 0, creator 1, approver 2,
 * everyone 3, as typed NamedValue codes.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    public sealed class 进入工作流单据可编辑用户
    {
        public static readonly NamedValue<进入工作流单据可编辑用户> 没有人 = new NamedValue<进入工作流单据可编辑用户>(0);
        public static readonly NamedValue<进入工作流单据可编辑用户> 创建人 = new NamedValue<进入工作流单据可编辑用户>(1);
        public static readonly NamedValue<进入工作流单据可编辑用户> 审批人 = new NamedValue<进入工作流单据可编辑用户>(2);
        public static readonly NamedValue<进入工作流单据可编辑用户> 所有人 = new NamedValue<进入工作流单据可编辑用户>(3);

    }
}
