/*
 * Stores and manages user-to-user messages. Insert serializes one message into a shared
 * UserMessageBody, optionally tags it with a DependOn key, and then adds one UserMessage row per
 * receiver that points at that body. Deleting messages (Empty, Delete, CleanByDependOn) raises a
 * static weight counter. Once it passes 10000, a background task removes bodies that no
 * UserMessage references any more. Read, Load and the deletes act only on messages received by the
 * current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using System.Web.Script.Serialization;
using Forks.EnterpriseServices.DomainObjects2;
using System.Collections;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework.QueueTasks;
using QUASALIA.B3Frameworks.Tasks;

namespace QUASALIA.B3Frameworks.BL
{
    public class UserMessageBL : BusinessClass, IUserMessageBL
    {
        public static IUserMessageBL Instance = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IUserMessageBL>();
        /// <summary>
        /// Shared by all instances. It counts pending cleanup work since the last
        /// DragUserMessageTask was queued.
        /// </summary>
        private static int mDragUserMessageWeight = 0;

        public void Insert(long sendingUserID, long[] receivingUserIDList, IUserMessageStruct messageStruct)
        {
            var body = new UserMessageBody();
            // The message object is stored as JSON text. Its type is recorded separately through
            // the DmoTypeIDAttribute ID on its class.
            body.Text = new JavaScriptSerializer().Serialize(messageStruct);
            body.MessageTypeID = messageStruct.GetType().EGetAttribute<DmoTypeIDAttribute>().ID;
            body.Overview = messageStruct.GetOverview();
            if (string.IsNullOrEmpty(body.Overview))
                throw new Exception("用户消息的简介不能为空");
            // Keeps at most 100 characters; for example, a 130-character overview is stored as its
            // first 100.
            if (body.Overview.Length > 100)//如果简介太长, 截断
                body.Overview = body.Overview.Substring(0, 100);
            body.Time = BLContext.Now;
            Session.Insert(body);

            //如果DependOn不为空, 插入一条依赖记录
            var dependOn = messageStruct.GetDependOn();
            if (!string.IsNullOrEmpty(dependOn))
            {
                var ref_DependOn = new UserMessageBody_DependOn
                {
                    UserMessageBody_ID = body.ID,
                    DependOn = dependOn
                };
                Session.AddNew(ref_DependOn);
            }

            //插入消息主记录
            foreach (var receivingUserID in receivingUserIDList)
            {
                var usermessage = new UserMessage();
                usermessage.SendingUser_ID = sendingUserID;
                usermessage.ReceivingUser_ID = receivingUserID;
                usermessage.UserMessageBody_ID = body.ID;
                Session.Insert(usermessage);
            }

            Session.Go();
            #region 发送个推消息
            // The push text is taken from GetOverview again, not from the possibly truncated
            // body.Overview.
            QUASALIA.B3Frameworks.Tasks.SendBpnsMessageTask.Add(receivingUserIDList, messageStruct.GetOverview());
            #endregion
        }

        /// <summary>
        /// T-SQL delete-with-join batch. It removes the bodies and the user messages tied to the
        /// DependOn key, and only then the DependOn rows. Those rows are the join source for the
        /// first two deletes, so removing them earlier would leave the bodies and messages behind.
        /// </summary>
        private const string sqlCleanByDependOn = @"
delete B3Frameworks_UserMessageBody 
	from B3Frameworks_UserMessageBody_DependOn
	where 
	B3Frameworks_UserMessageBody_DependOn.DependOn = @DependOn
	and
	B3Frameworks_UserMessageBody.ID = B3Frameworks_UserMessageBody_DependOn.UserMessageBody_ID

delete B3Frameworks_UserMessage 
	from B3Frameworks_UserMessageBody_DependOn
	where 
	B3Frameworks_UserMessageBody_DependOn.DependOn = @DependOn
	and
	B3Frameworks_UserMessage.UserMessageBody_ID = B3Frameworks_UserMessageBody_DependOn.UserMessageBody_ID


delete B3Frameworks_UserMessageBody_DependOn where DependOn=@DependOn

";
        public void CleanByDependOn(string dependOn)
        {
            // Skips the batch and the weight increase when no DependOn row has this key.
            var count = InnerBLUtil.ExistsDmo<UserMessageBody_DependOn>(Session, Tuple.Create("DependOn", (object)dependOn));
            if (count == false)//如果没找到
                return;
            Session.ExecuteSqlNonQuery(sqlCleanByDependOn, "@DependOn", dependOn);
            AddDragUserMessageWeight(10);
        }

        public void Empty()
        {
            var dq = new DQDeleteDom(typeof(UserMessage));
            dq.Where.Conditions.Add(DQCondition.EQ("ReceivingUser_ID", BLContext.User.ID));
            Session.ExecuteNonQuery(dq);
            // Clearing a whole inbox counts as weight 100, so roughly a hundred such calls queue
            // one cleanup task.
            AddDragUserMessageWeight(100);
        }

        public void Delete(IList<long> userMessageIDList)
        {
            // Returns before building an IN list from an empty ID set.
            if (userMessageIDList.Count == 0) return;
            var dq = new DQDeleteDom(typeof(UserMessage));
            // The receiver condition restricts the delete to the current user's messages; IDs of
            // other users' messages are ignored. Only UserMessage rows are removed, and their
            // bodies stay until the cleanup task runs.
            dq.Where.Conditions.Add(DQCondition.EQ("ReceivingUser_ID", BLContext.User.ID));
            dq.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"), userMessageIDList.Select(item=>DQExpression.Value(item)).ToArray()));
            Session.ExecuteNonQuery(dq);
            AddDragUserMessageWeight(userMessageIDList.Count);
        }

        /// <summary>
        /// Triggers only when the total exceeds 10000, then resets it to zero. For example, after
        /// 100 Empty calls the total is 10000 and nothing is queued; the 101st call reaches 10100
        /// and queues DragUserMessageTask.
        /// </summary>
        private void AddDragUserMessageWeight(int weight)
        {
            mDragUserMessageWeight += weight;
            if (mDragUserMessageWeight > 10000)
            {
                QueueTaskService.Add(new DragUserMessageTask());
                mDragUserMessageWeight = 0;
            }
        }
        public void Read(IList<long> userMessageIDList)
        {
            if (userMessageIDList.Count == 0) return;
            var dq = new DQUpdateDom(typeof(UserMessage));
            dq.Where.Conditions.Add(DQCondition.EQ("ReceivingUser_ID", BLContext.User.ID));
            dq.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"), userMessageIDList.Select(item => DQExpression.Value(item)).ToArray()));
            // Rows already marked read are left out, so only unread ones are rewritten.
            dq.Where.Conditions.Add(DQCondition.EQ("Read", false));
            dq.Columns.Add(new DQUpdateColumn("Read", true));
            Session.ExecuteNonQuery(dq);
        }
        
        public UserMessage Load(long MessageID)
        {
            // Matches on both message ID and receiver, so it loads only a message sent to the
            // current user.
            var userMessage = InnerBLUtil.GetSingleDmo<UserMessage>(Session,
                Tuple.Create("ID", (object)MessageID),
                Tuple.Create("ReceivingUser_ID", (object)BLContext.User.ID)
                );
            return userMessage;
        }
        public UserMessageBody LoadMessageBody(long messageBodyID)
        {
            var userMessageBody = InnerBLUtil.GetSingleDmo<UserMessageBody>(Session,
                Tuple.Create("ID", (object)messageBodyID)
                );
            return userMessageBody;
        }



        public int GetUnReadMessageCount()
        {
            var dq = new DQueryDom(new JoinAlias(typeof(UserMessage)));
            dq.Where.Conditions.Add(DQCondition.EQ("ReceivingUser_ID", BLContext.User.ID));
            dq.Where.Conditions.Add(DQCondition.EQ("Read", false));
            // Counts the current user's unread messages; Convert handles the scalar's boxed type.
            dq.Columns.Add(DQSelectColumn.Count());
            return Convert.ToInt32(Session.ExecuteScalar(dq));
        }
        /// <summary>
        /// 独立线程任务
        /// </summary>
        class DragUserMessageTask : ITask
        {
            /// <summary>
            /// Deletes any body that no UserMessage row references any more, such as bodies left
            /// after Empty or Delete removed their last messages.
            /// </summary>
            private const string sql = "delete B3Frameworks_UserMessageBody where not exists(select * from B3Frameworks_UserMessage where UserMessageBody_ID=B3Frameworks_UserMessageBody.ID)";
            public void Execute()
            {
                using (var context = new TransactionContext())
                {
                    context.Session.ExecuteSqlNonQuery(sql);
                    context.Commit();
                }
            }

            public string Name
            {
                get { return "整理用户消息"; }
            }
        }

        
    }
}
