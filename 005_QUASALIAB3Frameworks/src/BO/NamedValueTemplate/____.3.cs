/*
 * Execution outcome codes: not run 0, succeeded 1, failed 2, each typed as NamedValue<执行状态>.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    public sealed class 执行状态
    {
        public static readonly NamedValue<执行状态> 未执行 = new NamedValue<执行状态>(0);
        public static readonly NamedValue<执行状态> 执行成功 = new NamedValue<执行状态>(1);
        public static readonly NamedValue<执行状态> 执行失败 = new NamedValue<执行状态>(2);
    }
}
