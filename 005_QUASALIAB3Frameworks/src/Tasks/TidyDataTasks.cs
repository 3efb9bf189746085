/*
 * A timer task that deletes reminder user messages whose target bill has been voided or returns no
 * state. It loads the JSON text of every RemindUserMessage body together with the ID of each
 * UserMessage that references it. It deserializes each body to find the target object's type and
 * ID, queries that object's BillState, and deletes the UserMessage row when the state is 已作废 or
 * null. All deletions share one transaction that is committed at the end.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework.TimerTasks;
using FendaVan.WebPluginFramework.QueueTasks;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices.SqlDoms;

namespace QUASALIA.B3Frameworks.Tasks
{
    /// <summary>
    /// 定期删除无效数据
    /// </summary>
    public class TidyDataTasks : ITimerTask
    {
        public string Name
        {
            get { return string.Format("定期整理数据"); }
        }

        public void Execute()
        {
            var list = GetMessageList();
            // When there are no reminder messages, no transaction is opened.
            if (list.Count == 0)
                return;
            using (var context = new TransactionContext())
            {
                foreach (var item in list)
                {
                    // Rows without a usable UserMessage ID are skipped, because the deletion is
                    // keyed on that ID.
                    if (item.Item2 == null || item.Item2 == 0)
                        continue;

                    // The body text is JSON for a RemindUserMessage; its TargetDmoTypeID and
                    // TargetDmoID identify the bill to check.
                    var message = new System.Web.Script.Serialization.JavaScriptSerializer()
                        .Deserialize(item.Item1, typeof(RemindUserMessage)) as RemindUserMessage;

                    var targetState = GetTargetState(message);
                    // Only the UserMessage row is deleted; the UserMessageBody it points to is
                    // left in place.
                    if (targetState == 单据状态.已作废 || targetState == null)
                        DeleteMessage(Convert.ToInt64(item.Item2), context);
                }
                // All deletions from this run are committed together here.
                context.Commit();
            }

        }

        private void DeleteMessage(long p, TransactionContext context)
        {
            var dom = new DQDeleteDom(typeof(UserMessage));
            dom.Where.Conditions.Add(DQCondition.EQ(UserMessage._.ID, p));
            context.Session.ExecuteNonQuery(dom);
        }

        private NamedValue<单据状态>? GetTargetState(RemindUserMessage messageStruct)
        {
            // TargetDmoTypeID.Value throws if the stored message has no type ID; ResolveID maps
            // the stored ID back to a DMO type so the right table is queried.
            var dom = new DQueryDom(new JoinAlias(DmoTypeIDAttribute.ResolveID(messageStruct.TargetDmoTypeID.Value)));

            dom.Columns.Add(DQSelectColumn.Field("BillState"));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", messageStruct.TargetDmoID));
            var result = dom.EExecuteScalar<NamedValue<单据状态>?>();
            return result;
        }

        private List<Tuple<string, long?>> GetMessageList()
        {
            var userMessageDmo = new JoinAlias(typeof(UserMessage));
            var userMessageBodyDmo = new JoinAlias(typeof(UserMessageBody));
            var dom = new DQueryDom(userMessageBodyDmo);
            var value = DmoTypeIDAttribute.GetID(typeof(RemindUserMessage));
            // Because of the inner join, each row is one UserMessage paired with its body. A body
            // shared by several messages appears once per message and is deserialized and checked
            // once per row.
            dom.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(userMessageDmo)
                , DQCondition.EQ(userMessageDmo, UserMessage._.UserMessageBody_ID, userMessageBodyDmo, UserMessageBody._.ID));
            dom.Columns.Add(DQSelectColumn.Field(UserMessageBody._.Text, userMessageBodyDmo));
            dom.Columns.Add(DQSelectColumn.Field(UserMessage._.ID,userMessageDmo));
            // Limits the rows to bodies whose MessageTypeID is the type ID registered for
            // RemindUserMessage.
            dom.Where.Conditions.Add(DQCondition.EQ(userMessageBodyDmo, UserMessageBody._.MessageTypeID, value));
            return dom.EExecuteList<string, long?>();
        }
    }
}
