/*
 * Lists the kinds of external message as typed integer codes 0 to 7, one static field per kind.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    /// <summary>
    /// Holds only these fields, so it serves as a type tag: its values are
    /// NamedValue&lt;ExternalMessageType&gt;, which is a different type from the other NamedValue
    /// sets.
    /// </summary>
    public sealed class ExternalMessageType
    {
        /// <summary>
        /// Codes must stay distinct; 0 through 7 are already taken.
        /// </summary>
        public static readonly NamedValue<ExternalMessageType> 邮件 = new NamedValue<ExternalMessageType>(0);
        public static readonly NamedValue<ExternalMessageType> 短信 = new NamedValue<ExternalMessageType>(1);
        public static readonly NamedValue<ExternalMessageType> 收到短信 = new NamedValue<ExternalMessageType>(2);
        public static readonly NamedValue<ExternalMessageType> 微信 = new NamedValue<ExternalMessageType>(3);
        public static readonly NamedValue<ExternalMessageType> 微信审批 = new NamedValue<ExternalMessageType>(4);
        public static readonly NamedValue<ExternalMessageType> 企业微信 = new NamedValue<ExternalMessageType>(5);
        /// <summary>
        /// 取阿里云短信的模板
        /// </summary>
        public static readonly NamedValue<ExternalMessageType> 阿里云短信 = new NamedValue<ExternalMessageType>(6);
        /// <summary>
        /// 用APP推送通知
        /// </summary>
        public static readonly NamedValue<ExternalMessageType> 推送消息 = new NamedValue<ExternalMessageType>(7);
    }
}
