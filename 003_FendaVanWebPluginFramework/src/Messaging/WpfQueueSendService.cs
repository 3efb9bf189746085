/*
 * Stores queued remote-call messages in the SentMessage table, tagged with a database alias, so
 * they outlive the process and can be resent. SaveQueueMessage writes a row with the message
 * serialized as XAML, its ID parsed as a Guid and the callback type as a string.
 * GetLastRemainMessages reads back every row for the alias still flagged unsent, and
 * MarkMessageSent sets that flag. Each of these three opens its own ReadCommitted transaction and
 * commits it before returning. The two failure callbacks do nothing, so a failed message keeps
 * IsSent false and is returned again by the next GetLastRemainMessages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Forks.EnterpriseServices.DFXaml2;
using Forks.EnterpriseServices.Messaging;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
namespace FendaVan.WebPluginFramework.Messaging
{
    ///<summary>从数据库发送远程调用请求的发件箱服务实现。</summary>
    sealed class WpfQueueSendService : IQueueSendService
    {
        /// <summary>
        /// Alias stamped on every saved row and used to filter every query and update, so services
        /// built with different aliases never see each other's messages.
        /// </summary>
        private readonly string mAlias;

        ///<summary>构造函数</summary>
        ///<param name = "alias">Wpf.System数据库别名</param>
        public WpfQueueSendService(string alias)
        {
            mAlias = alias;
        }

        public void AppFail(string msgTag, Error error)
        {
            //发送失败也会保存到数据库，下次仍会重发，应用服务器挂了只能人为处理一下...
        }

        public void TransportError(string msgTag, Exception e)
        {
            //发送失败也会保存到数据库，下次仍会重发
        }

        public IEnumerable<Tuple<Message, Type>> GetLastRemainMessages()
        {
            //回调类型经过了序列化，所以typeOf(DataComparePrepareComplete)!=typeof(RemoteBLCallbackAdapter<DataComparePrepareComplete>) 
            //遂使用字符型存储
            var query = new DQueryDom(new JoinAlias(typeof(SentMessage)));
            query.Columns.Add(DQSelectColumn.Field("Message")); //消息
            query.Columns.Add(DQSelectColumn.Field("CallbackType")); //回调类型
            query.Where.Conditions.Add(DQCondition.EQ("IsSent", false));
            query.Where.Conditions.Add(DQCondition.EQ("Alias", mAlias));
            // Ordering by ID returns the pending messages in key order rather than in whatever
            // order the database chooses.
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));

            List<Tuple<Message, Type>> ret = new List<Tuple<Message, Type>>();
            using (IDmoSessionWithTransaction s = Dmo.NewSession(0, SessionBehaviors.Default, IsolationLevel.ReadCommitted))
            {
                using (IDQDataReader dr = s.ExecuteReader(query))
                {
                    while (dr.Read())
                    {
                        Message msg = (Message)DFXamlUtil.Load((string)dr[0]);
                        string callbackType = (string)dr[1];
                        Type ct = null;
                        // Type.GetType returns null when the stored name cannot be resolved, so a
                        // row can come back with a null callback type even when a name was saved.
                        if (callbackType != null) ct = Type.GetType(callbackType);
                        ret.Add(Tuple.Create(msg, ct));
                    }
                }
                s.Commit();
            }
            return ret;
        }

        public void MarkMessageSent(Message msg)
        {
            using (IDmoSessionWithTransaction s = Dmo.NewSession(0, SessionBehaviors.Default, IsolationLevel.ReadCommitted))
            {
                DQUpdateDom update = new DQUpdateDom(typeof(SentMessage));
                update.Columns.Add(new DQUpdateColumn("IsSent", DQExpression.Value(true)));
                // msg.ID must be a Guid string, such as the 32-hex-digit "N" form that RemoteBL
                // produces; otherwise the Guid constructor throws.
                update.Where.Conditions.Add(DQCondition.EQ("MessageID", new Guid(msg.ID)));
                update.Where.Conditions.Add(DQCondition.EQ("Alias", mAlias));
                s.ExecuteNonQuery(update);
                s.Commit();
            }
        }

        public void SaveQueueMessage(Message msg, Type callbackType)
        {
            //持久化队列消息
            using (IDmoSessionWithTransaction s = Dmo.NewSession(0, SessionBehaviors.Default, IsolationLevel.ReadCommitted))
            {
                String callbackTypeName = null;
                if (callbackType != null)
                {
                    // Kept as text rather than as a Type, so that GetLastRemainMessages can
                    // resolve it again with Type.GetType.
                    callbackTypeName = ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName(callbackType);
                }

                SentMessage record = new SentMessage
                    {
                        Alias = mAlias,
                        Message = DFXamlUtil.WriteXaml(msg),
                        MessageID = new Guid(msg.ID),
                        When = DateTimeService.Now,
                        CallbackType = callbackTypeName
                    };
                s.AddNew(record);
                s.Commit();
            }
        }
    }
}
