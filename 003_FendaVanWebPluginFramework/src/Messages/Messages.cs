/*
 * Keeps a box of warning messages for each user, holding at most one message per category, and
 * fills it from warning workers that run on a timer. A worker's Refresh result goes to each
 * destination user through Message.SendMessage, which finds or creates that user's MessageBox.
 * MessageBox.Add uses the comparer registered for the content type to decide whether the new
 * message replaces the stored one. A NoWarning message has null content and clears its category. A
 * ResetUtil reset discards both the pool of boxes and the list of workers.
 */
using System;
using System.Collections.Generic;
namespace FendaVan.WebPluginFramework.Messages
{
    using System.Collections.Concurrent;
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using Forks.Utils.Collections;
    using Forks.Utils.Timers;

    /// <summary>
    /// Immutable warning value built only by the static factories, which pair each kind of content
    /// with the content-type key that MessageComparer looks up.
    /// </summary>
    public struct Message
    {
        private readonly MessageType mType;
        private readonly string mCategory;
        private readonly string mContentType;
        private readonly object mContent;

        private Message(MessageType type, string category, string contentType, object content)
        {
            this.mType = type;
            this.mCategory = category;
            this.mContent = content;
            this.mContentType = contentType;
        }

        public MessageType Type
        {
            get { return this.mType; }
        }

        public string Category
        {
            get { return this.mCategory; }
        }

        public string ContentType
        {
            get { return this.mContentType; }
        }

        public object Content
        {
            get { return this.mContent; }
        }

        public override string ToString()
        {
            return this.Category + this.Content;
        }

        /// <summary>
        /// Reports through PCheck.Fail whenever a hash is requested, because Message is not meant
        /// to be used as a dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            PCheck.Fail("Message can't be used as Dictionary Key");
            return 0;
        }
        /// <summary>
        /// Compares Type, Category and Content but not ContentType; from must be a Message,
        /// otherwise the cast throws.
        /// </summary>
        public override bool Equals(object from)
        {
            Message other = (Message)from;
            return this.Type == other.Type && this.Category == other.Category &&
                this.Content.Equals(other.Content);
        }

        public static Message Warning(string category, string content)
        {
            PCheck.IsNotNull(content);
            return new Message(MessageType.Warning, category, "text/plain", content);
        }

        public static Message Warning(string category, DFDataTable dt)
        {
            PCheck.IsNotNull(dt);
            return new Message(MessageType.Warning, category, "df/table", dt);
        }
        /// <summary>
        /// A null Content marks a reset request; the Warning factories reject null content, so
        /// among the factories only NoWarning produces one.
        /// </summary>
        internal static bool IsResetWarning(Message msg)
        {
            PCheck.Assert(msg.Type == MessageType.Warning);
            return msg.Content == null;
        }

        /// <summary>
        /// 清除某个类型已经存在的某类消息
        /// </summary>
        public static Message NoWarning(string category)
        {
            return new Message(MessageType.Warning, category, "application/nowarn", null);
        }

        public static void SendMessage(long userID, Message msg)
        {
            MessageBox.Get(userID).Add(msg);
        }
        public static void SendMessage(WpfUser user, Message msg)
        {
            SendMessage(user.ID, msg);
        }

    }
    /// <summary>
    /// Holds one user's warnings, newest first, with at most one entry per category.
    /// </summary>
    internal sealed class MessageBox : IEnumerable<UserMessage>
    {
        private readonly List<UserMessage> mList = new List<UserMessage>();

        /// <summary>
        /// Looks for a stored entry with the same category. If the comparer for the new message's
        /// content type returns 0, the stored entry and its read flag are kept. Otherwise the old
        /// entry is removed and, unless the new message is a reset, the new one is inserted at the
        /// front. A NoWarning always removes its category, because its comparer never returns 0.
        /// </summary>
        public void Add(Message msg)
        {
            for (int i = 0; i < mList.Count; ++i)
            {
                UserMessage um = mList[i];
                PCheck.Assert(um.Message.Type == MessageType.Warning);
                if (um.Message.Category == msg.Category)
                {
                    if (MessageComparer.Get(msg.ContentType).Invoke(um.Message, msg) == 0)
                        return;

                    mList.RemoveAt(i);
                    break;
                }
            }
            if (!Message.IsResetWarning(msg))
                mList.Insert(0, new UserMessage(msg));
        }
        public int Count { get { return mList.Count; } }
        #region IEnumerable<UserMessage> 成员

        public IEnumerator<UserMessage> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        #endregion


        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region 维护静态池

        private static Dictionary<long, MessageBox> mMessageBoxes = CreateMessageBoxes();

        /// <summary>
        /// Needs a current BLContext. The dictionary is checked once outside the lock and again
        /// inside it, so two callers cannot both add a box for the same user. Each new box also
        /// registers Reset with ResetUtil.
        /// </summary>
        public static MessageBox Get(long userID)
        {
            PCheck.IsNotNull(BLContext.Current, "BLContext");

            MessageBox msgBox;
            if (mMessageBoxes.TryGetValue(userID, out msgBox))
                return msgBox;
            lock (mMessageBoxes)
            {
                if (mMessageBoxes.TryGetValue(userID, out msgBox))
                    return msgBox;
                msgBox = new MessageBox();
                mMessageBoxes.Add(userID, msgBox);
                ResetUtil.Add(Reset);
                return msgBox;
            }
        }
        private static Dictionary<long, MessageBox> CreateMessageBoxes()
        {
            return new Dictionary<long, MessageBox>();
        }
        /// <summary>
        /// Replaces the whole pool, so boxes handed out earlier can no longer be reached through
        /// Get.
        /// </summary>
        private static void Reset()
        {
            mMessageBoxes = CreateMessageBoxes();
        }
        #endregion
    }
    /// <summary>
    /// Pairs a message with a read flag that can only change from false to true.
    /// </summary>
    internal class UserMessage
    {
        private readonly Message mMessage;
        private bool mRead;

        public UserMessage(Message msg)
        {
            this.mMessage = msg;
        }

        public Message Message
        {
            get { return this.mMessage; }
        }
        public bool Read { get { return this.mRead; } }
        public void MarkRead()
        {
            this.mRead = true;
        }
    }

    /// <summary>
    /// Maps a content type to a comparison in which 0 means the content is the same and the stored
    /// message is kept; any other value means it is replaced. Register throws on a duplicate key,
    /// as Dictionary.Add does, and Get throws a WpfException for a type that was never registered.
    /// </summary>
    public static class MessageComparer
    {
        private static IDictionary<string, Comparison<Message>> mDict = new Dictionary<string, Comparison<Message>>();
        public static void Register(string contentType, Comparison<Message> comparer)
        {
            mDict.Add(contentType, comparer);
        }
        internal static Comparison<Message> Get(string contentType)
        {
            Comparison<Message> value;
            if (mDict.TryGetValue(contentType, out value))
            {
                return value;
            }
            throw new WpfException("没有给'" + contentType + "'类型的消息配置比较器");
        }

        static MessageComparer()
        {
            Register("text/plain", CompareString);
            Register("df/table", CompareDFDataTable);
            Register("application/nowarn", CompareNoWarning);
        }
        private static int CompareString(Message x, Message y)
        {
            return StringComparer.Ordinal.Compare((string)x.Content, (string)y.Content);
        }
        /// <summary>
        /// Only equality matters here. Returns 0 when the column counts match, both tables have the
        /// same number of rows and every row matches cell by cell, and 1 otherwise. The two row
        /// enumerators advance together, so a table that runs out of rows first yields 1.
        /// </summary>
        private static int CompareDFDataTable(Message x, Message y)
        {
            DFDataTable xTable = (DFDataTable)x.Content, yTable = (DFDataTable)y.Content;
            if (xTable.Columns.Count != yTable.Columns.Count)
                return 1;
            IEnumerator<DFDataRow> enumerator1 = xTable.Rows.GetEnumerator();
            IEnumerator<DFDataRow> enumerator2 = yTable.Rows.GetEnumerator();
            for (; ; )
            {
                var hasNext = enumerator1.MoveNext();
                if (hasNext != enumerator2.MoveNext())
                    return 1;
                if (!hasNext)
                    return 0;
                if (!CompareDFDataRow(xTable.Columns.Count, enumerator1.Current, enumerator2.Current))
                    return 1;
            }
        }
        private static int CompareNoWarning(Message x, Message y)
        {
            return 1;
        }
        /// <summary>
        /// Cells are compared with Equals; a null cell matches only another null.
        /// </summary>
        private static bool CompareDFDataRow(int cols, DFDataRow x, DFDataRow y)
        {
            for (int i = 0; i < cols; ++i)
            {
                object ox = x[i];
                object oy = y[i];
                if (ox == null)
                {
                    if (oy != null)
                        return false;
                }
                else
                {
                    if (!ox.Equals(oy))
                        return false;
                }
            }
            return true;
        }

    }

    /// <summary>
    /// Runs every registered worker on one shared timer. If a worker throws, the rest of that pass
    /// is skipped, a warning with the exception text is sent to user ID 1, and the exception is
    /// rethrown.
    /// </summary>
    public static class WarningEngine
    {
        private static readonly ConcurrentBag<WarningWorker> mWorkers = new ConcurrentBag<WarningWorker>();

        private static readonly Action mRunWorkers = () =>
            {
                Message msg;
                try
                {
                    foreach (var worker in mWorkers)
                    {
                        worker.Execute();
                    }
                }
                catch (Exception ex)
                {
                    msg = Message.Warning("Warning engine error", ex.ToString());
                    Message.SendMessage(1, msg);
                    throw;
                }
            };

        private static readonly ITimer mTimer = TimerUtil.New("WarningEngine", mRunWorkers, 25000, 
                   60000, true);
        internal static void Start()
        {
            mTimer.Start();
            ResetUtil.Add(Reset);
        }
        /// <summary>
        /// Stops the timer and empties the bag by taking items until none remain.
        /// </summary>
        private static void Reset()
        {
            mTimer.Stop();
            WarningWorker worker;
            while (mWorkers.TryTake(out worker)) { }
        }
        public static void Register(WarningWorker worker)
        {
            mWorkers.Add(worker);
            ResetUtil.Add(Reset);
        }
    }

    /// <summary>
    /// Base class for a warning source: a subclass builds the message in Refresh, and Execute
    /// delivers it to the users named in DestUsers.
    /// </summary>
    public abstract class WarningWorker
    {
        private readonly IBLContext mBLContext;
        private long[] mDestUserIDs = null;

        private readonly IList<string> mDestUsers = new List<string>();

        protected WarningWorker()
        {
            this.mBLContext = new WpfInternalBLContext();
        }

        public IList<string> DestUsers
        {
            get { return this.mDestUsers; }
        }
        /// <summary>
        /// Resolves the names in DestUsers to user IDs on first use and caches them until
        /// ResetDestUserIDs is called; an unknown user name throws a WpfException.
        /// </summary>
        private long[] DestUserIDs
        {
            get
            {
                if (mDestUserIDs == null)
                {
                    var bl = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IUserBL>();
                    long[] destUserIDs = new long[this.mDestUsers.Count];
                    for (int i = 0; i < this.mDestUsers.Count; ++i)
                    {
                        WpfUser user = bl.Get(mDestUsers[i]);
                        if (user == null)
                            throw new WpfException(string.Format("用户'{0}'不存在", mDestUsers[i]));
                        destUserIDs[i] = user.ID;
                    }
                    this.mDestUserIDs = destUserIDs;
                }
                return mDestUserIDs;
            }
        }
        internal void ResetDestUserIDs()
        {
            mDestUserIDs = null;
        }
        /// <summary>
        /// 生成要警告的信息，如果返回的消息类型NoWarning，则表示从消息盒子中移除该类型的消息
        /// </summary>
        /// <returns></returns>
        protected abstract Message Refresh();
        /// <summary>
        /// Runs under the worker's own BLContext and restores the caller's context in finally, even
        /// when delivery throws. If there are no users, Refresh is not called. Each user whose name
        /// passes CheckUser gets the message; the others get NoWarning for the same category, which
        /// clears any earlier warning of that category. IDs and names are paired by index.
        /// </summary>
        public void Execute()
        {
            var currentBLC = BLContext.Current;
            try
            {
                BLContext.Current = this.mBLContext;

                if (this.DestUserIDs.Length == 0)
                {
                    return;
                }

                Message msg = this.doRefresh();

                int index = 0;
                foreach (long userID in this.DestUserIDs)
                {
                    Message.SendMessage(userID, 
                        this.CheckUser(mDestUsers[index])
                        ? msg : Message.NoWarning(msg.Category));
                    ++index;
                }
            }
            finally
            {
                BLContext.Current = currentBLC;
            }
        }

        /// <summary>
        /// Turns any exception from Refresh into a "Worker error" warning, so a failed refresh
        /// still reaches the users as a message.
        /// </summary>
        private Message doRefresh()
        {
            try
            {
                return this.Refresh();
            }
            catch (Exception ex)
            {
                return Message.Warning("Worker error", ex.ToString());
            }
        }
        protected virtual bool CheckUser(string userName)
        {
            return true;
        }
    }

    /// <summary>
    /// ContentProperty lets markup place worker elements directly inside WarningWorkers, and those
    /// workers are added to Workers.
    /// </summary>
    [ContentProperty("Workers")]
    public class WarningWorkers
    {
        private readonly IList<WarningWorker> mWorkers = new List<WarningWorker>();

        public IList<WarningWorker> Workers { get { return this.mWorkers; } }
    }

}
