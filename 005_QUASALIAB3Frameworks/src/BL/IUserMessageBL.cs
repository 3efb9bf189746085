/*
 * Defines user messaging: one sender inserts a message for an array of receivers built from an
 * IUserMessageStruct, and messages are then read, deleted, emptied or cleaned by their depend-on
 * string.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;


namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(UserMessageBL))]
    public interface IUserMessageBL
    {
		[Log(Disabled = true)]
        void Insert(long sendingUserID, long[] receivingUserIDList, BO.IUserMessageStruct messageStruct);

		[Log(Disabled = true)]
        void CleanByDependOn(string dependOn);

		[Log(Disabled = true)]
        void Empty();

		[Log(Disabled = true)]
        void Delete(IList<long> userMessageIDList);

		[Log(Disabled = true)]
        void Read(IList<long> userMessageIDList);

        /// <summary>
        /// Load takes a message ID while LoadMessageBody takes a separate body ID, so a message and
        /// its body are fetched by different keys.
        /// </summary>
        UserMessage Load(long MessageID);

        UserMessageBody LoadMessageBody(long userMessageBodyID);

        int GetUnReadMessageCount();
    }
}
