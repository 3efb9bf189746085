/*
 * One row per recipient of a message: it links the sender and receiver users to a UserMessageBody
 * and carries a read flag. The remaining fields are joined in from WpfUser and UserMessageBody for
 * display. Rows are clustered by ReceivingUser_ID, so each user's messages are stored together.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataDictionary;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 消息
    /// </summary>
    [BOClass]
    [DFClass]
    [KeyField("ID", KeyGenType.Identity)]
    [DBIndex("IDX_B3Frameworks_UserMessage_Clustered", "ReceivingUser_ID", false, 0)]
    [DBIndexType("IDX_B3Frameworks_UserMessage_Clustered", IndexType.Clustered)]
    public class UserMessage
    {
        /// <summary>
        /// Column names as constants, matching the ID and UserMessageBody_ID properties.
        /// </summary>
        public static class _ { public const string ID = "ID", UserMessageBody_ID = "UserMessageBody_ID"; }
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 发送用户
        /// </summary>
        [LogicName("发送用户")]
        public long SendingUser_ID { get; set; }

        /// <summary>
        /// 接收用户
        /// </summary>
        [LogicName("接收用户")]
        public long ReceivingUser_ID { get; set; }

        /// <summary>
        /// 已读
        /// </summary>
        [LogicName("已读")]
        public bool Read { get; set; }

        /// <summary>
        /// Gets its own non-clustered index, because the clustered index is taken by
        /// ReceivingUser_ID.
        /// </summary>
        [DbColumn(Index = IndexType.Nonclustered)]
        public long UserMessageBody_ID { get; set; }

        /// <summary>
        /// <see cref="SendingUser_ID"/>
        /// </summary>
        [LogicName("发送人")]
        [Join("SendingUser_ID", "ID")]
        [ReferenceTo(typeof (WpfUser), "Name")]
        public string SendingUser_Name { get; set; }

        /// <summary>
        /// Time and Overview come from the body row matched through UserMessageBody_ID, so
        /// recipient rows that share one body show the same values.
        /// </summary>
        [LogicName("时间")]
        [Join("UserMessageBody_ID", "ID")]
        [ReferenceTo(typeof (UserMessageBody), "Time")]
        public DateTime? UserMessageBody_Time { get; set; }

        [Join("UserMessageBody_ID", "ID")]
        [ReferenceTo(typeof (UserMessageBody), "Overview")]
        [LogicName("消息")]
        public string UserMessageBody_Overview { get; set; }


        /// <summary>
        /// Nullable Int16, matching the Int16 MessageTypeID it is read from.
        /// </summary>
        [Join("UserMessageBody_ID", "ID")]
        [ReferenceTo(typeof (UserMessageBody), "MessageTypeID")]
        [DmoTypeIDFormatAttribute]
        [LogicName("消息类型")]
        public Int16? UserMessageBody_MessageTypeID { get; set; }
    }
}
