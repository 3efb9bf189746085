using System;
using System.Diagnostics;
using Forks.EnterpriseServices.DomainObjects2;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebPluginFramework.Profiles
{
	///<summary>
	/// 插件的用户个性化信息基类。
	///</summary>
	[Serializable]
	[BOClass]
	[KeyField("UserID")]
    public abstract class UserProfileBase
	{
        private long mUserID;

        ///<summary> 创建 <see cref="UserProfileBase"/> 的新实例。 </summary>
        protected UserProfileBase()
        {
        }

        ///<summary> 用指定的 <see cref="WpfUser"/> 初始化 <see cref="UserProfileBase"/> 类的新实例。 </summary>
        protected UserProfileBase(WpfUser user)
        {
            // Only the user's ID is kept; user must not be null.
            mUserID = user.ID;
        }

        ///<summary> 属性。</summary>
        public long UserID
        {
            // UserID is the key field, so two profiles of one type with the same UserID are the
            // same record.
            [DebuggerStepThrough]
            get { return mUserID; }
            [DebuggerStepThrough]
            set { mUserID = value; }
        }
	}
}
