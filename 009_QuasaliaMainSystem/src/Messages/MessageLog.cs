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
	[BOClass]
    [LogicName("消息日志")]
    [MapToTable("MainSystem_MessageLog")]
    [KeyField("ID")]
    [DFClass]
    public class MessageLog
    {
        long m_ID;
        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        long m_User_ID;
        public long User_ID
        {
            get { return m_User_ID; }
            set { m_User_ID = value; }
        }

        string m_Sender;
        [LogicName("发送人")]
        public string Sender
        {
            get { return m_Sender; }
            set { m_Sender = value; }
        }

        string m_Receiver;
        [LogicName("收件人")]
        [DbColumn(DbType = global::System.Data.SqlDbType.NText)]
        public string Receiver
        {
            get { return m_Receiver; }
            set { m_Receiver = value; }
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
    }
}
