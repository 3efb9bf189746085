/*
 * Idle-timeout policy for PC users, which EasyAuth resolves through IoC. A per-user TimeoutSecond
 * from the Users list overrides the default TimeoutSecond, and the idle time is measured from
 * LastOperateTime.
 */
using System;
using System.Collections;

using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Auth
{
	/// <summary>
	/// XML文件对应结构
	/// </summary>
	public class OnlineUserShouldRemoveUser
	{
		private string mUserName;
		private int mTimeoutSecond;
		public string UserName
		{
			get { return mUserName; }
			set { mUserName = value; }
		}

		public int TimeoutSecond
		{
			get { return mTimeoutSecond; }
			set { mTimeoutSecond = value; }
		}
	}

	public class OnlineUserShouldRemove : IOnlineUserShouldRemove
	{
		private ArrayList mUsers = new ArrayList();
		public ArrayList Users
		{
			get { return mUsers; }
		}

		private int mTimeoutSecond;
		public int TimeoutSecond
		{
			get { return mTimeoutSecond; }
			set { mTimeoutSecond = value; }
		}

		private static bool ShouldRemove(DateTime now, DateTime lastOperateTime, int timeoutSecond)
		{
			// Zero or a negative value means the user is never removed.
			if (timeoutSecond <= 0)
				return false;

		    // Example: 30 is raised to 120, so a user idle 100 s stays and one idle 121 s is
		    // removed.
		    if (timeoutSecond < 120)
				timeoutSecond = 120;

			return (now - lastOperateTime).TotalSeconds > timeoutSecond;
		}

		public bool ShouldRemove(WpfUser user, DateTime now)
		{
			// The first entry with a matching UserName wins. Users must hold
			// OnlineUserShouldRemoveUser items, or the cast in foreach throws.
			foreach (OnlineUserShouldRemoveUser uu in Users)
			{
				if (uu.UserName==user.Name)
				{
					return ShouldRemove(now, user.LastOperateTime, uu.TimeoutSecond);
				}
			}
			return ShouldRemove(now, user.LastOperateTime, TimeoutSecond);
		}
	}
}
