/*
 * Carries one message between users: who sent it, when, its category, and a body stored as raw
 * bytes with a content type that says how to read them. The static New helper builds a plain-text
 * message and fills every property except ID, which stays at its default of zero.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils.Serialization;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.CommonStructs
{
    public class MessageStruct
    {
        // 消息的ID
        private long mID;

        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }
        
        private string mSender;

        /// <summary>
        /// 发送消息的人
        /// </summary>
        public string Sender
        {
            get { return mSender; }
            set { mSender = value; }
        }

        // 发送消息的时间
        private DateTime mSentTime;

        public DateTime SentTime
        {
            get { return mSentTime; }
            set { mSentTime = value; }
        }

        private string mCategory;

        /// <summary>
        /// 消息的分类
        /// </summary>
        public string Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }

        /// <summary>
        /// 消息内容的类型
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 消息的内容
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819")]
        public byte[] Content { get; set; }

        /// <summary>
        /// 生成一条文本消息
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="category">消息的分类</param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static MessageStruct New(string sender, string category, string content)
        {
            // The text body is turned into bytes by SerializeUtil's binary serializer rather than
            // a text encoding, so readers must deserialize Content with the same utility when
            // ContentType is text/plain; the sent time comes from BLContext.Now.
            return new MessageStruct()
            {
                Category = category,
                Content = SerializeUtil.BinSerialize(content),
                ContentType = "text/plain",
                Sender = sender,
                SentTime = BLContext.Now
            };
        }

    }
}
