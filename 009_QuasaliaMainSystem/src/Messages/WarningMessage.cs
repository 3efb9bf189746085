/*
 * Holds warning messages in a process-wide, in-memory ConcurrentDictionary keyed by each message's
 * Key. Each message carries the set of user names it is addressed to. The static methods add or
 * replace a message, remove it by key or by DependOn, and list or count the messages that name a
 * given user. Nothing is persisted, so the dictionary starts empty in each process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Quasalia.MainSystem.Messages
{
    public class WarningMessage
    {
        /// <summary>
        /// Shared by all callers. Enumerating a ConcurrentDictionary does not throw when other
        /// threads change it at the same time.
        /// </summary>
        static ConcurrentDictionary<string, WarningMessage> mMessages = new ConcurrentDictionary<string, WarningMessage>();

        /// <summary>
        /// 添加告警消息 
        /// </summary>
        /// <param name="message"></param>
        public static void AddMessage(WarningMessage message)
        {
            // A message without a Key gets a new GUID string, written back into the object so the
            // caller can remove it later.
            if (string.IsNullOrEmpty(message.Key))
            {
                message.Key = Guid.NewGuid().ToString();
            }

            // A message with an existing key replaces the stored one.
            mMessages.AddOrUpdate(message.Key, message, (k, m) => message);
        }

        /// <summary>
        /// 移除告警消息
        /// </summary>
        /// <param name="key"></param>
        public static void RemoveMessage(string key)
        {
            WarningMessage message;
            mMessages.TryRemove(key, out message);
        }

        /// <summary>
        /// 移除依赖于指定对象的告警消息
        /// </summary>
        /// <param name="dependOn"></param>
        public static void RemoveByDeponedOn(string dependOn)
        {
            // Keys are collected first and removed afterwards, so the dictionary is not changed
            // inside its own enumeration. DependOn is compared with ==, so exact, case-sensitive
            // matches only.
            var keys = new HashSet<string>();
            foreach (var item in mMessages)
            {
                if (item.Value.DependOn == dependOn)
                {
                    if (!keys.Contains(item.Key))
                    {
                        keys.Add(item.Key);
                    }
                }
            }

            WarningMessage message;
            foreach (var key in keys)
            {
                mMessages.TryRemove(key, out message);
            }
        }

        /// <summary>
        /// Returns the messages whose user set contains username under the dictionary's default
        /// ordinal, case-sensitive comparer.
        /// </summary>
        public static List<WarningMessage> GetMessages(string username)
        {
            var ret = new List<WarningMessage>();
            foreach (var item in mMessages.Values)
            {
                if (item.mUsers.ContainsKey(username))
                {
                    ret.Add(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies the same match as GetMessages but returns only the count.
        /// </summary>
        public static int GetMessageCount(string username)
        {
            var ret = 0;
            foreach (var item in mMessages.Values)
            {
                if (item.mUsers.ContainsKey(username))
                {
                    ret++;
                }

            }

            return ret;
        }

        /// <summary>
        /// 告警消息
        /// </summary>
        /// <param name="users"></param>
        public WarningMessage(IEnumerable<string> users)
        {
            // Dictionary.Add throws ArgumentException if users contains the same name twice.
            foreach (var item in users)
            {
                mUsers.Add(item, "");
            }

        }

        /// <summary>
        /// Used as a set of user names; the empty-string values are never read.
        /// </summary>
        private Dictionary<string, string> mUsers = new Dictionary<string, string>();

        /// <summary>
        /// 唯一标识消息
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 消息产生的时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 消息依赖
        /// </summary>
        public string DependOn { get; set; }
    }
}
