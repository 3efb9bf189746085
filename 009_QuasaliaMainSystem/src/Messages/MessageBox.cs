using System;
using System.Collections.Generic;
using System.Linq;

using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.Utils.Caching;

using FendaVan.WebPluginFramework.CommonStructs;
using Forks;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Messages
{
    public static class MessageBox
	{
		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="users"></param>
        public static void SendMessage(MessageBO msg, params WpfUser[] users)
		{
            List<String> userNames = new List<string>(users.Length);
            foreach (var user in users)
                userNames.Add(user.Name);
            SendMessage(msg,userNames.ToArray());
		}

        static string GetMessageCountCacheKey(long userId)
        {
            return "ms_msg_count_by_user_" + userId;
        }
        static void RemoveMessageCountCache(long userId)
        {
            CacheManager.Remove(GetMessageCountCacheKey(userId));
        }

        public static void SendMessage(MessageBO msg, params string[] userNames)
        {
           var ids =  BIFactory.Create<IUserBL>().GetIDsByNames(userNames);
           SendMessage(msg, ids);
        }

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="userIDs"></param>
        internal static void SendMessage(MessageBO msg, params long[] userIDs)
		{
            Array.ForEach(userIDs, RemoveMessageCountCache);

            BIFactory.Create<IUserMessageBL>().Insert(msg, userIDs);
		}

        // mark the message as read by the user
        public static void MarkRead(long userID, long msgID)
        {
            RemoveMessageCountCache(userID);
            BIFactory.Create<IUserMessageBL>().MarkRead(userID, msgID);
        }

        //批量更新
        public static void MarkRead(long userID, long[] userMessageIDs)
        {
            RemoveMessageCountCache(userID);
            BIFactory.Create<IUserMessageBL>().MarkRead(userID, userMessageIDs);
        }

        public static bool HasUnReadMessage(long userID)
        {
            return GetUnReadMessageCount(userID) > 0;
        }


        public static long GetUnReadMessageCount(long userID)
        {
            var cachedResult = CacheManager.GetOrSet<object>(GetMessageCountCacheKey(userID),
               key => BIFactory.Create<IUserMessageBL>().GetUnReadMessageCount(userID));
            if (cachedResult == null) return 0;
            return (long)cachedResult;
        }


        internal static void Removes(long userID, long[] userMessageIDs)
        {
            RemoveMessageCountCache(userID);
            BIFactory.Create<IUserMessageBL>().Removes(userMessageIDs);
        }

        internal static void RemoveAll(long userID)
        {
            RemoveMessageCountCache(userID);
            BIFactory.Create<IUserMessageBL>().RemoveAll(userID);
        }

        internal static void Log(MessageBO msg, string receiver)
        {
            BIFactory.Create<IUserMessageBL>().Log(msg, receiver, BLContext.User.ID);
        }
    }
}
