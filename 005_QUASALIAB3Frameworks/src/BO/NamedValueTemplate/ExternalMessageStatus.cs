using Forks.Utils;

namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    /// <summary>
    /// 外部消息状态
    /// </summary>
    public sealed class ExternalMessageStatus
    {
        /// <summary>
        /// 待发送
        /// </summary>
        public static readonly NamedValue<ExternalMessageStatus> 待发送 = new NamedValue<ExternalMessageStatus>(0);
        /// <summary>
        /// 发送成功
        /// </summary>
        public static readonly NamedValue<ExternalMessageStatus> 发送成功 = new NamedValue<ExternalMessageStatus>(1);
        /// <summary>
        /// 发送失败
        /// </summary>
        public static readonly NamedValue<ExternalMessageStatus> 发送失败 = new NamedValue<ExternalMessageStatus>(2);
    }
}
