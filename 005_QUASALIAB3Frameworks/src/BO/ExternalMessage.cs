/*
 * Describes an external message as a persisted entity with subject, content, sender and receiver
 * with display names, send and receive times, a status and a type, plus fields that record
 * approval and execution of an action carried by the message. New instances start with status 待发送
 * and type 短信. The send counter and the approval and execution states default to 0 in the
 * database. Column attributes fix storage sizes, and the data-form attributes drive editing and
 * validation.
 */
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using System;
using FendaVan.WebPluginFramework;
using FendaVan.WebControls2;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [DFClass]
    [FendaVan.WebPluginFramework.BOClass]
    [Forks.EnterpriseServices.LogicName("外部消息")]
    public class ExternalMessage : Entity
    {
        /// <summary>
        /// Status and type are initialised here, so a freshly constructed message already carries
        /// 待发送 and 短信 without any assignment.
        /// </summary>
        private Forks.Utils.NamedValue<ExternalMessageStatus> mStatus = ExternalMessageStatus.待发送;
        private Forks.Utils.NamedValue<ExternalMessageType> mType = ExternalMessageType.短信;

        [Forks.EnterpriseServices.LogicName("发送时间")]
        public Nullable<DateTime> SendTime { get; set; }

        /// <summary>
        /// Stored as NVarChar(500), so longer subjects exceed the column.
        /// </summary>
        [Forks.EnterpriseServices.LogicName("标题")]
        [DbColumn(DbType = System.Data.SqlDbType.NVarChar, Length = 500)]
        public String Subject { get; set; }

        [Forks.EnterpriseServices.LogicName("模版编码")]
        public String ContentTemplate { get; set; }

        /// <summary>
        /// DFNotEmpty makes the data form require a value; NText leaves the length unbounded by the
        /// column size.
        /// </summary>
        [DFNotEmpty]
        [Forks.EnterpriseServices.LogicName("消息内容")]
        [DbColumn(DbType = System.Data.SqlDbType.NText)]
        public String Content { get; set; }

        [Forks.EnterpriseServices.LogicName("接收时间")]
        public Nullable<DateTime> ReceiveTime { get; set; }

        [Forks.EnterpriseServices.LogicName("接收方")]
        public String Receiver { get; set; }

        [Forks.EnterpriseServices.LogicName("接收方名称")]
        public String ReceiverName { get; set; }

        [Forks.EnterpriseServices.LogicName("发送方")]
        public String Sender { get; set; }

        [Forks.EnterpriseServices.LogicName("发送方名称")]
        public String SenderName { get; set; }

        /// <summary>
        /// Backed by mStatus, so an unsaved message reports the default from the field initialiser
        /// until a value is set.
        /// </summary>
        [Forks.EnterpriseServices.LogicName("消息状态")]
        public Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.ExternalMessageStatus> Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        /// <summary>
        /// Backed by mType; the setter accepts any NamedValue of ExternalMessageType.
        /// </summary>
        [Forks.EnterpriseServices.LogicName("消息类型")]
        public Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.ExternalMessageType> Type
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// Stored as NVarChar(4000), the same width as ExecuteInfo.
        /// </summary>
        [Forks.EnterpriseServices.LogicName("发送信息")]
        [DbColumn(DbType = System.Data.SqlDbType.NVarChar, Length = 4000)]
        public String SendInfo { get; set; }

        [Forks.EnterpriseServices.LogicName("外部ID")]
        public string ForeignID { get; set; }

        /// <summary>
        /// 业务号
        /// </summary>
        [Forks.EnterpriseServices.LogicName("业务号")]
        public String BusinessNo { get; set; }

        /// <summary>
        /// Defaults to 0 in the database, so rows created without a value start with no recorded
        /// sends.
        /// </summary>
        [Forks.EnterpriseServices.LogicName("发送次数")]
        [DbColumn(DefaultValue = 0)]
        public int SendCount { get; set; }

        /// <summary>
        /// 审批动作
        /// </summary>
        [Forks.EnterpriseServices.LogicName("审批动作")]
        public String ApproveAction { get; set; }

        /// <summary>
        /// 退回动作
        /// </summary>
        [Forks.EnterpriseServices.LogicName("退回动作")]
        public String RejectAction { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        [DbColumn(DbType = System.Data.SqlDbType.NText)]
        [Forks.EnterpriseServices.LogicName("数据")]
        public String Data { get; set; }

        /// <summary>
        /// 数据模版名称
        /// </summary>
        [Forks.EnterpriseServices.LogicName("数据模版名称")]
        public String DataTemplateName { get; set; }

        /// <summary>
        /// 审批结果
        /// </summary>
        [DbColumn(DefaultValue = 0)]
        [Forks.EnterpriseServices.LogicName("审批结果")]
        public Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.审批状态> ApproveStatus { get; set; }

        /// <summary>
        /// 执行状态
        /// </summary>
        [DbColumn(DefaultValue = 0)]
        [Forks.EnterpriseServices.LogicName("执行状态")]
        public Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.执行状态> ExecuteStatus { get; set; }

        /// <summary>
        /// 执行信息
        /// </summary>
        [DbColumn(DbType = System.Data.SqlDbType.NVarChar, Length = 4000)]
        [Forks.EnterpriseServices.LogicName("执行信息")]
        public String ExecuteInfo { get; set; }
    }
}
