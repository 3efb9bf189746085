/*
 * Declares two business interfaces, one for messages and one for each user's copy of a message,
 * bound to MessageBL and UserMessageBL. Only the single-record Insert methods turn logging off.
 * The user-message side covers sending a message to users, read marking, unread counts and
 * removal.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Quasalia.MainSystem.BO;
using Forks.EnterpriseServices;
using Quasalia.MainSystem;
namespace Quasalia.MainSystem.Messages
{
    [BusinessInterface(typeof(MessageBL))]
    [LogicName("消息")]
    public interface IMessageBL
    {
        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void Insert(MessageBO bo);
        MessageBO Load(long id);
    }


    [BusinessInterface(typeof(UserMessageBL))]
    [LogicName("用户消息")]
    public interface IUserMessageBL
    {
        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void Insert(UserMessage bo);
        /// <summary>
        /// params lets callers pass any number of user IDs, including none.
        /// </summary>
        void Insert(MessageBO msg, params long[] userIDs);
        UserMessage Load(long id);
        UserMessage Load(long userID, long msgID);
        void MarkRead(long userID, long msgID);

        /// <summary>
        /// This overload takes user-message IDs, whereas the one above takes a message ID.
        /// </summary>
        void MarkRead(long userID, long[] userMessageIDs);
        bool HasUnReadMessage(long userID);

        long GetUnReadMessageCount(long userID);
        bool IsEmpty(long userID);
        void Removes(long[] userMessageIDs);
        void RemoveAll(long userID);
        void Log(MessageBO msg, string receiver, long userID);
    }
}
