using System;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.CommonStructs;

using Forks.Utils.Serialization;

namespace Quasalia.MainSystem.Messages
{
	/// <summary>
	/// 消息类型
	/// </summary>
    [BOClass]
    [LogicName("消息")]
    [MapToTable("MainSystem_Message")]
    [KeyField("ID")]
    [DFClass]
	public class MessageBO
	{
        public MessageBO()
        {
            SentTime = DateTime.Now;
        }

		long m_ID;
		[LogicName("单号")]
		public long ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		string m_Sender;
		[LogicName("发送人")]
		public string Sender
		{
			get { return m_Sender; }
			set { m_Sender = value; }
		}

		DateTime m_SentTime;
		[LogicName("发送时间")]
		[DFNotEmpty]
		[DbColumn(DefaultValue = "2006-01-01")]
		public DateTime SentTime
		{
			get { return m_SentTime; }
			set { m_SentTime = value; }
		}

		string m_Category;
		[LogicName("消息类别")]
		public string Category
		{
			get { return m_Category; }
			set { m_Category = value; }
		}

		string m_ContentType;
		[LogicName("消息内容类型")]
		public string ContentType
		{
			get { return m_ContentType; }
			set { m_ContentType = value; }
		}

		byte[] m_Content;
		[LogicName("内容")]
		[DFNotEmpty]
		[DbColumn(DbType = global::System.Data.SqlDbType.Image)]
		[MessageContentFormater]
		public byte[] Content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}



		public static MessageBO New(string sender, string category, string content)
		{
			if (sender != "internal")
				content = global::System.Web.HttpUtility.HtmlEncode(content);

			return new MessageBO()
			{
				Category = category,
				Content = SerializeUtil.BinSerialize(content),
				ContentType = "text/plain",
				Sender = sender,
				SentTime = BLContext.Now
			};
		}


		#region Convert(这样现在可以直接用MessageBO调用Message)
        public static implicit operator MessageStruct(MessageBO bo)
		{
            return new MessageStruct
			{
				Category = bo.Category,
				Content = bo.Content,
				ContentType = bo.ContentType,
				Sender = bo.Sender,
				SentTime = bo.SentTime
			};
		}

        public static implicit operator MessageBO(MessageStruct boStruct)
		{
            return new MessageBO
			{
                Category = boStruct.Category,
                Content = boStruct.Content,
                ContentType = boStruct.ContentType,
                Sender = boStruct.Sender,
                SentTime = boStruct.SentTime
			};
		}

		#endregion
	}

    public class MessageBL : BusinessClass, IMessageBL
    {
        #region IMessageBL 成员

        public void Insert(MessageBO bo)
        {
            Session.AddNew(bo);
        }

        public MessageBO Load(long id)
        {
            return (MessageBO)Dmo.Load(Session, typeof(MessageBO), id);
        }

        #endregion

        public static DQueryDom GetNormalMessageQueryDom(){
            JoinAlias userMsgAlias = new JoinAlias(typeof(UserMessage));
            JoinAlias msgAlias = new JoinAlias(typeof(MessageBO));

            DQueryDom uMsg2MsgQuery = new DQueryDom(userMsgAlias);

            uMsg2MsgQuery.From.AddJoin(
                Forks.EnterpriseServices.SqlDoms.JoinType.Inner,
                (DQueryTableRef)new DQDmoSource(msgAlias),
                DQCondition.EQ(userMsgAlias, "Message_ID", msgAlias, "ID")
            );

            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("ID", userMsgAlias));

            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("SentTime", msgAlias));
            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("Sender", msgAlias));
            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("Category", msgAlias));
            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("Content", msgAlias));
            uMsg2MsgQuery.Columns.Add(DQSelectColumn.Field("Read", userMsgAlias));

            uMsg2MsgQuery.Where.Conditions.Add(DQCondition.EQ(userMsgAlias, "User_ID", BLContext.User.ID));
            uMsg2MsgQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));

            return uMsg2MsgQuery;
        }
    }
}
