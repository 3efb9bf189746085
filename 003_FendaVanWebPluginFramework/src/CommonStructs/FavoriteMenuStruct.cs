
/*
 * Holds one entry of a user's menu favorites: the owning user, the subsystem it belongs to, its
 * folder path, target URL, display name and display order. It is a plain property bag where each
 * property reads and writes its backing field with no checks, so null or empty strings and any
 * numbers pass through unchanged.
 */
namespace FendaVan.WebPluginFramework.CommonStructs
{
    public class FavoriteMenuStruct
    {
        private long mUserID;
        
        /// <summary>
        /// 用户的ID
        /// </summary>
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        private string mSubSystem;

        /// <summary>
        /// 子系统名称
        /// </summary>
        public string SubSystem
        {
            get { return mSubSystem; }
            set { mSubSystem = value; }
        }

        private string mPath;

        /// <summary>
        /// 收藏夹所表示的层级结构，如果有多级，使用\分隔
        /// </summary>
        public string Path
        {
            get { return mPath; }
            set { mPath = value; }
        }

        private string mUrl;

        /// <summary>
        /// URL
        /// </summary>
        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }

        private string mName;

        /// <summary>
        /// 收藏记录在收藏夹中的名字
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// No range or uniqueness check is made on the order number here; two entries may share a
        /// value and nothing in this class sorts by it.
        /// </summary>
        private int mSequence;

        /// <summary>
        /// 显示的顺序号
        /// </summary>
        public int Sequence
        {
            get { return mSequence; }
            set { mSequence = value; }
        }



    }
}
