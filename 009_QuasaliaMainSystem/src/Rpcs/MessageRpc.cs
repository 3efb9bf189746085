/*
 * RPC endpoints for the logged-in user's messages, with every query filtered on that user's ID.
 * For loaded messages whose content is not "df/table", the serialized body is turned into
 * MessageTextContent before the message is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.JsonRpc;
using Quasalia.MainSystem.Messages;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.SqlDoms;
using System;
using Forks.Utils.Serialization;

namespace Quasalia.MainSystem.Rpcs
{
    [Rpc]
    public static class MessageRpc
    {
        [Rpc]
        public static UserMessage GetByID(long messageID)
        {
            DmoQuery query = new DmoQuery(typeof(UserMessage));
            query.Where.Conditions.Add(DQCondition.EQ("ID", messageID));
            // Because of the User_ID condition, a message owned by another user comes back as
            // null, just like a missing one.
            query.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            UserMessage item = query.EExecuteScalar<UserMessage>();
            if (item != null)
            {
                setTextContent(item);
            }
            return item;
        }

        [Rpc]
        public static IList<UserMessage> GetList(bool includeRead)
        {
            DmoQuery query = new DmoQuery(typeof(UserMessage));
            query.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            // At most 50 messages, ordered by ID; the Read filter added below still applies
            // because the query only runs at the end.
            query.Range = SelectRange.Top(50);
            if (!includeRead)
            {
                query.Where.Conditions.Add(DQCondition.EQ("Read", false));
            }
            return query.EExecuteList().Cast<UserMessage>().EEnumerate(setTextContent).ToList();
        }

        private static void setTextContent(UserMessage obj)
        {
            // Only non-table content is read as a binary-serialized string. A null body leaves
            // MessageTextContent untouched, and a body that deserializes to a non-string makes the
            // cast throw InvalidCastException.
            if (obj.Message_ContentType != "df/table")
            {
                if (obj.Message_Content != null)
                {
                    obj.MessageTextContent = (string)SerializeUtil.BinDeserialize(obj.Message_Content);
                }
            }
        }

        [Rpc]
        public static bool HasUnReadMessage()
        {
            IUserMessageBL bl = BIFactory.Create<IUserMessageBL>();
            // Unlike the lookup and list methods, the unread check goes through the IUserMessageBL
            // service instead of a direct query.
            return bl.HasUnReadMessage(BLContext.User.ID);
        }

        [Rpc]
        public static void MarkRead(long messageID)
        {
            MessageBox.MarkRead(BLContext.User.ID, messageID);
        }
    }
}
