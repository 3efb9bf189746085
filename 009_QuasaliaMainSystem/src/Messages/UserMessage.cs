/*
 * Stores per-user copies of messages. UserMessage rows link a user to a MessageBO through
 * Message_ID, and the joined Message_* properties read that message's columns. UserMessageBL
 * inserts a MessageBO once and one UserMessage per distinct user. It also marks rows read, counts
 * unread and total rows, and deletes rows. A MessageBO is deleted when no UserMessage row points
 * at it any longer, so messages are shared between users until the last reference goes.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Messages
{
    /// <summary>
    /// 用户消息
    /// </summary>
    [KeyField("ID", KeyGenType.Identity)]
    [DBIndexType("IDX_MainSystem_UserMessage_Clustered", IndexType.PrimaryKey)]//主键索引
    [DBIndex("IDX_MainSystem_UserMessage_Clustered", "User_ID", false, 0)]//主键索引
    [DFClass]
    [BOClassAttribute]
    [LogicName("用户消息")]
    public class UserMessage
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        /// <value></value>
        public long ID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        /// <value></value>
        public long User_ID { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        /// <value></value>
        [DbColumn(Index = IndexType.Normal)]//消息对应的消息id 必须
        public long Message_ID { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        /// <value></value>
        [LogicName("已读")]
        [DbColumn(DefaultValue = false)]
        public bool Read { get; set; }

        /// <summary>
        /// 消息文本内容
        /// </summary>
        [DbColumn(Length = 1)]
        public String MessageTextContent { get; set; }

        /// <summary>
        /// 消息分类
        /// </summary>
        /// <returns></returns>
        [Join("Message_ID", "ID")]
        [ReferenceTo(typeof(MessageBO), "Category")]
        public string Message_Category { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        /// <returns></returns>
        [Join("Message_ID", "ID")]
        [ReferenceTo(typeof(MessageBO), "Content")]
        [MessageContentFormater]
        public byte[] Message_Content { get; set; }

        /// <summary>
        /// 消息内容类型
        /// </summary>
        [Join("Message_ID", "ID")]
        [ReferenceTo(typeof(MessageBO), "ContentType")]
        public String Message_ContentType { get; set; }

        /// <summary>
        /// Like the other joined properties, this is read from the MessageBO whose ID equals
        /// Message_ID.
        /// </summary>
        [Join("Message_ID", "ID")]
        [ReferenceTo(typeof(MessageBO), "SentTime")]
        public DateTime? Message_SentTime { get; set; }

        /// <summary>
        /// The sender is also read through the Message_ID join.
        /// </summary>
        [Join("Message_ID", "ID")]
        [ReferenceTo(typeof(MessageBO), "Sender")]
        public String Message_Sender { get; set; }
    }

    /// <summary>
    /// The business-layer side of user messages. Every method works through the inherited Session.
    /// </summary>
    public class UserMessageBL : BusinessClass, IUserMessageBL
    {
        /// <summary>
        /// 消息插入
        /// </summary>
        /// <param name="bo"></param>
        public void Insert(UserMessage bo)
        {
            // Only adds the object to the session. The two-argument Insert relies on this for each
            // recipient row.
            Session.AddNew(bo);
        }

        /// <summary>
        /// 消息添加
        /// </summary>
        /// <param name="msg"></param>
        public void Insert(MessageBO msg, params long[] userIDs)
        {
            // The shared message is inserted through IMessageBL before any recipient rows are
            // built.
            BIFactory.Create<IMessageBL>(this).Insert(msg);
            // The session is run here, before msg.ID is read below, because every UserMessage row
            // built in the loop copies that ID as its Message_ID.
            this.Session.Go();

            // Duplicates are dropped, so each user gets at most one row per call. For example,
            // userIDs {5, 5, 7} yields two rows. An empty array inserts only the message.
            foreach (var userID in userIDs.Distinct())
            {
                var usrMsg = new UserMessage()
                {
                    Message_ID = msg.ID,
                    User_ID = userID
                };

                Insert(usrMsg);
            }
        }

        /// <summary>
        /// 消息日志记录
        /// </summary>
        /// <param name="msg"></param>
        public void Log(MessageBO msg, string receiver, long userID)
        {
            // Writes a MessageLog entry that copies the sender, time and content from msg and adds
            // the receiver and user ID. No UserMessage row is touched.
            this.Session.Insert(new MessageLog
            {
                Sender = msg.Sender,
                SentTime = msg.SentTime,
                Content = msg.Content,
                Receiver = receiver,
                User_ID = userID
            });
        }

        /// <summary>
        /// 用户消息读取
        /// </summary>
        /// <param name="id">用户信息ID</param>
        public UserMessage Load(long id)
        {
            // Looks up by the UserMessage row's own ID, not by Message_ID.
            var bo = Session.Load(typeof(UserMessage), id);
            return (UserMessage)bo;
        }

        public UserMessage Load(long userID, long msgID)
        {
            // Finds the row for one user and message pair. The two-argument Insert creates at most
            // one such row per call.
            var dom = new DmoQuery(typeof(UserMessage));
            dom.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            dom.Where.Conditions.Add(DQCondition.EQ("Message_ID", msgID));
            var ret = Session.ExecuteScalar(dom);
            // A missing pair returns null instead of failing the cast.
            return (ret == null) ? null : (UserMessage)ret;
        }


        /// <summary>
        /// Marks a message read by the user and message pair.
        /// </summary>
        public void MarkRead(long userID, long msgID)
        {
            var dom = new DQUpdateDom(typeof(UserMessage));
            dom.Columns.Add(new DQUpdateColumn("Read", true));
            dom.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            dom.Where.Conditions.Add(DQCondition.EQ("Message_ID", msgID));
            Session.ExecuteNonQuery(dom);
        }

        /// <summary>
        /// Marks rows read by their UserMessage IDs. The User_ID condition means IDs belonging to
        /// other users' rows are left unchanged.
        /// </summary>
        public void MarkRead(long userID, long[] userMessageIDs)
        {
            var dom = new DQUpdateDom(typeof(UserMessage));
            dom.Columns.Add(new DQUpdateColumn("Read", true));
            dom.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"), userMessageIDs.Select((id) => DQExpression.Value(id)).ToArray()));
            Session.ExecuteNonQuery(dom);
        }

        /// <summary>
        /// 是否有未读消息
        /// </summary>
        public bool HasUnReadMessage(long userID)
        {
            // Builds on the count query below, so one COUNT runs per call.
            return this.GetUnReadMessageCount(userID) > 0;
        }

        /// <summary>
        /// 获取该用户未读消息数
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public long GetUnReadMessageCount(long userID)
        {
            // Counts this user's rows where Read is false. The scalar result is cast to long.
            var dom = new DQueryDom(new JoinAlias(typeof(UserMessage)));
            dom.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            dom.Where.Conditions.Add(DQCondition.EQ("Read", false));
            dom.Columns.Add(DQSelectColumn.Count());
            return (long)Session.ExecuteScalar(dom);
        }

        /// <summary>
        /// 此用户的消息列表是否为空
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool IsEmpty(long userID)
        {
            // Counts every row of the user regardless of Read state. Zero means the list is empty.
            var dom = new DQueryDom(new JoinAlias(typeof(UserMessage)));
            dom.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            dom.Columns.Add(DQSelectColumn.Count());
            return (long)Session.ExecuteScalar(dom) == 0;
        }

        /// <summary>
        /// Reads a single column of the TDmo row with the given ID, limited to one row, and casts
        /// the value to TResult.
        /// </summary>
        private static TResult GetDmoProperty<TDmo, TResult>(long value, string field, IDmoSession session)
        {
            var dom = new DQueryDom(new JoinAlias(typeof(TDmo)));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", value));
            dom.Columns.Add(DQSelectColumn.Field(field));
            dom.Range = SelectRange.Top(1);
            return (TResult)session.ExecuteScalar(dom);
        }

        /// <summary>
        /// 删除指定用户消息
        /// </summary>
        /// <param name="userMessageIDs"></param>
        public void Removes(long[] userMessageIDs)
        {
            foreach (var userMessageID in userMessageIDs)
            {
                // Message_ID must be read before the row is deleted, because it is needed
                // afterwards to decide whether the shared message can go.
                var msgID = GetDmoProperty<UserMessage, long>(userMessageID, "Message_ID", this.Session);
                //删除此用户消息
                var dom = new DQDeleteDom(typeof(UserMessage));
                dom.Where.Conditions.Add(DQCondition.EQ("ID", userMessageID));
                this.Session.ExecuteNonQuery(dom);

                // Looks for any remaining row that still references the same message. One hit is
                // enough, hence Top(1).
                var query = new DQueryDom(new JoinAlias(typeof(UserMessage)));
                query.Where.Conditions.Add(DQCondition.EQ("Message_ID", msgID));
                query.Columns.Add(DQSelectColumn.Field("ID"));
                query.Range = SelectRange.Top(1);
                //该消息是否已不存在任何用户消息，是则删除消息
                if (Session.ExecuteScalar(query) == null)
                {
                    // For example, if message 9 is held by rows 1 and 2, removing row 1 keeps the
                    // message, and removing row 2 then deletes message 9.
                    var delMsg = new DQDeleteDom(typeof(MessageBO));
                    delMsg.Where.Conditions.Add(DQCondition.EQ("ID", msgID));
                    Session.ExecuteNonQuery(delMsg);
                }
            }
        }


        /// <summary>
        /// 删除用户所有消息
        /// </summary>
        /// <returns></returns>
        public void RemoveAll(long userID)
        {
            // The first statement deletes only messages this user references and no other user
            // references. It must run while the user's rows still exist, because its first EXISTS
            // depends on them. The second statement then deletes all of the user's rows.
            var sql = @"/*清空用户消息*/
delete MainSystem_Message 
where exists(select * from [MainSystem_UserMessage] where  User_ID=@UserID and Message_ID=MainSystem_Message.ID) and
 not exists
(select * from [MainSystem_UserMessage] where User_ID<>@UserID and Message_ID=MainSystem_Message.ID)

delete [MainSystem_UserMessage] where USER_ID=@UserID
";

            // Runs both statements, with @UserID bound to userID.
            Session.ExecuteSqlNonQuery(sql, "@UserID", userID);
        }
    }
}
