/*
 * Stores each user's saved page input states in the WPF_InputStates table. InputStatesProxy maps
 * the identity key, a name, the page URL, the owning user and a byte-array path. InputStates adds
 * the serialized state values. The path is the only source for the two derived properties: its
 * length minus one gives the anchor's indent level, and its last byte gives the anchor's position
 * on that level. The Path setter rejects null, and so does the constructor that goes through it;
 * Index checks for null again before it reads.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 界面输入状态.
    /// </summary>
    [MapToTable("WPF_InputStates")]
    [KeyField("ID", KeyGenType.IDENTITY)]
    public class InputStatesProxy
    {
        private long mID;
        private string mName;
        private string mUrl;
        private byte[] mPath;
        private long mUserID;

        /// <summary>
        /// Identity key that the database generates on insert.
        /// </summary>
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }

        /// <summary>
        /// Name and Url are non-null columns, and UserID defaults to 1 when no value is given.
        /// </summary>
        [DbColumn(AllowNull = false)]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// The page's URL, indexed: each user keeps a tree of saved inputs per page.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarChar, Length = 266, Index = IndexType.Normal)]
        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }

        /// <summary>
        /// 界面显示输入状态所建立的页面锚点的缩进级数
        /// </summary>
        [NonDmoProperty]
        public byte IndentLevel
        {
            // Not stored: computed from the path on each read. For example, Path {0, 2, 1} gives
            // level 2.
            get { return (byte)(Path.Length - 1); }
        }

        /// <summary>
        /// 页面锚点在该缩进级数上的下标
        /// </summary>
        [NonDmoProperty]
        public byte Index
        {
            get
            {
                PCheck.IsNotNull(mPath);
                // Reads the last path byte, so Path {0, 2, 1} gives index 1 on level 2.
                return mPath[mPath.Length - 1];
            }
        }

        /// <summary>
        /// 输入状态的路径
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819")]
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarBinary, Length = 50)]
        public byte[] Path
        {
            get { return mPath; }
            set
            {
                // Rejecting null keeps IndentLevel and Index from failing on a missing path. The
                // column holds at most 50 bytes.
                PCheck.IsNotNull(value);

                mPath = value;
            }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        [DbColumn(AllowNull = false, DefaultValue = 1L)]
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
    }

    /// <summary>
    /// Maps to the same table as the proxy and adds the States column, which the proxy leaves out.
    /// </summary>
    [MapToTable("WPF_InputStates")]
    [BOClass]
    public class InputStates : InputStatesProxy
    {
        private byte[] mStates;

        public InputStates() { }

        /// <summary>
        /// User, URL, name and path go through the property setters, so the null check on the path
        /// applies here. The states go straight into the field without a check.
        /// </summary>
        public InputStates(long userID, string url, string name, byte[] path, byte[] states)
        {
            UserID = userID;
            Url = url;
            Name = name;
            Path = path;
            mStates = states;
        }

        /// <summary>
        /// 输入状态的值集合
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarBinary, Length = 7000)]
        [SuppressMessage("Microsoft.Performance", "CA1819")]
        public byte[] States
        {
            get { return mStates; }
            set { mStates = value; }
        }
    }
}
