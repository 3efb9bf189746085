/*
 * Holds the in-memory table of logged-in users, keyed by a ticket that is the user's UserTag GUID
 * in "N" format; it also runs the plugin login chain and expires idle sessions. Auth passes one
 * shared dictionary to the IAuthPlugin list set by InitAuth and requires a plugin to put a WpfUser
 * under "User". Add then stamps the user's times, stores the user and writes a login OperationLog
 * row. Requests refresh LastActiveTime through TryGetAndCheckIn, and after Start a timer calls
 * onTimer, which signs out each user that UserShouldRemove reports. SignOut raises UserSignOut and
 * logs the logout; InitAuth must run before Auth, and Start only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using System.Collections;
using System.Collections.Concurrent;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Timers;
using Quasalia.MainSystem.Utils;

namespace Quasalia.MainSystem.Auth
{
	/// <summary>
	/// 包括登录验证和登录超时功能
	/// </summary>
	internal class EasyAuth: IDisposable
	{
		#region "常数"

		/// <summary>
		/// 单位毫秒。
		/// 
		/// 一个用户在两分钟（120秒）内没有任何对服务器的访问，
		/// 则看作离开，登录失效
		/// </summary>
		const int CheckoutTime = 120*1000;

		/// <summary>
		/// 单位毫秒。
		/// 
		/// 手机用户在两分钟（120秒）内没有任何对服务器的访问，
		/// 则看作离开
		/// </summary>
		const int MobileUserCheckoutTime = 120 * 1000;
		#endregion

		/// <summary>
		/// Ticket to user. It is read and changed both by request handlers and by the timer
		/// callback.
		/// </summary>
		readonly ConcurrentDictionary<string, WpfUser> mUsers
			= new ConcurrentDictionary<string, WpfUser>();

		public string Add(WpfUser user)
		{
			// All three timestamps start equal, so idle time is measured from login until the
			// first check-in.
			user.LastOperateTime = user.LastActiveTime = user.LoginTime = DateTimeService.Now;
			var ticket = user.UserTag.ToString("N");
			// TryAdd keeps any existing entry under the same ticket and its result is ignored; the
			// ticket is returned either way.
			mUsers.TryAdd(ticket, user);

			if (!LogDisabled)
			{
				Log("登录", user.ID, true);
			}
			return ticket;
		}

		private static void Log(string operation, long userID, bool isLogin)
		{
			// Only logins record the client IP; sign-outs, which can also come from the timer, log
			// an empty string.
			var clientIP = isLogin ? BLContext.ClientIP : string.Empty;

			using (var ctx = new TransactionContext())
			{
				// Each log entry opens and commits its own transaction, separate from any caller's
				// transaction.
				ctx.Session.Insert(new OperationLog(userID, BLContext.Now, clientIP, string.Empty, operation, userID, true)); // userID 就是 LogUserID

				ctx.Commit();
			}
		}

		public void SignOut(string ticket)
		{
			WpfUser user;
			// Only a ticket that is actually removed raises the event and writes a log, so an
			// unknown or already removed ticket does nothing.
			if (mUsers.TryRemove(ticket, out user))
			{
				UserSignOut.ECall(this, new UserSignOutEventArgs{User = user});

				if (!LogDisabled)
				{
					Log("注销", user.ID, false);
				}
			}
		}

		// 单元测试用
		bool mLogDisabled;
		public bool LogDisabled
		{
			get { return mLogDisabled; }
			set { mLogDisabled = value; }
		}

		public event EventHandler<UserSignOutEventArgs> UserSignOut;

		public bool TryGet(string ticket, out WpfUser user)
		{
			return mUsers.TryGetValue(ticket, out user);
		}

		public bool TryGetAndCheckIn(string ticket, out WpfUser user)
		{
			var ret = TryGet(ticket, out user);
			if (ret)
			{
				// Only LastActiveTime is refreshed; LastOperateTime, which OnlineUserShouldRemove
				// compares, is left as it is.
				user.LastActiveTime = DateTimeService.Now;
			}
			return ret;
		}

		[Obsolete]
		public IList<KeyValuePair<string, WpfUser>> GetUsersSnapShot()
		{
			return mUsers.ToList();
		}

		public IEnumerable<WpfUser> GetUsers()
		{
			return mUsers.Values;
		}

		static readonly Logger mLog = new Logger("EasyAuth");

		/// <summary>
		/// 创建注销时间计时器，
		/// 这个计时器要互斥
		/// </summary>
		public void Start()
		{
			// Throws if a timer already exists.
			PCheck.IsNull(mTimer, "already started");

			mTimer = TimerUtil.New("EasyAuth", onTimer, 117000, 60000, false);
		}

		/// <summary>
		/// Resolved once by name from IoC. When it is null, only the fixed two-minute rule applies.
		/// </summary>
		static readonly IOnlineUserShouldRemove mOnlineUserShouldRemove
			= Forks.EnterpriseServices.Ioc.IocFactory.Create<IOnlineUserShouldRemove>("OnlineUserShouldRemove");

		/// <summary>
		/// 手机用户是2分钟，PC用户根据OnlineUserShouldRemove
		/// 判断，如果OnlineUserShouldRemove没有设定，
		/// 使用2分钟。
		/// </summary>
		private static bool UserShouldRemove(WpfUser user, DateTime now)
		{
			int t = user.IsMobileUser ? MobileUserCheckoutTime : CheckoutTime;
			// Example: a PC user last active 150 s ago passes 120000 ms and is removed. At 60 s
			// the decision goes to mOnlineUserShouldRemove, while a mobile user at 60 s stays.
			if ((now - user.LastActiveTime).TotalMilliseconds >= t)
			{
				return true;
			}
			else if (user.IsMobileUser || mOnlineUserShouldRemove==null)
			{
				return false;
			}
			else
			{
				return mOnlineUserShouldRemove.ShouldRemove(user, now);
			}
		}

		/// <summary>
		/// 重要!! 每分钟一次的时钟，这是UserTimeOut的核心
		/// </summary>
		void onTimer()
		{
			var now = DateTimeService.Now;

		    // The query is lazy and enumerates mUsers while SignOut removes entries; a
		    // ConcurrentDictionary enumerator tolerates removal during enumeration.
		    var klist = (from p in mUsers where UserShouldRemove(p.Value, now) select p.Key);
			foreach (var x in klist)
			{
				mLog.Debug(x+" should remove");
				SignOut(x);
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Only the timer is released; the user table and the event handlers remain.
			if(mTimer!=null)
				mTimer.Dispose();
		}

		#endregion
		ITimer mTimer;

		#region PAM
		public void Auth(IDictionary<string, object> context)
		{
		    // The Plugins getter throws WpfException if InitAuth was never called.
		    IEnumerable<IAuthPlugin> plugins = Plugins;
		    // Every plugin receives the same dictionary, so values one plugin sets are visible to
		    // the others.
		    plugins.EForEach(x => x.Auth(context));

            // The login fails here when no plugin stored a user.
            PCheck.IsTrue(context.ContainsKey("User"), "[PAM] 至少一个pam插件要设置User变量");

            // 自动转换成Erp用户
            var user = (WpfUser)context["User"];

            // 如果是加密狗认证方式，那么保存加密狗号码到登录人对象中
		    if (context.ContainsKey("DogAuthNo"))
		    {
		        user.DogAuthNo = (string) context["DogAuthNo"];
		    }
			
			PasswordUtil.TouchLoginCount(user);
			// Registration comes last, so a failure in any plugin or check leaves no session
			// behind.
			Add(user);
		}

	    internal void CustomLoginAuth(IDictionary<string, object> context)
	    {
	        // Flag for the plugins to read before the normal chain runs.
	        context["UserAndPasswordOnly"] = true;
            Auth(context);
	    }

	    private IList<IAuthPlugin> mAuthPlugins;

		public IList<IAuthPlugin> Plugins
		{
			get
			{
				if (mAuthPlugins == null)
				{
					throw new WpfException("[PAM] 没有配置任何登录控制");
				}
                return mAuthPlugins;
			}
		}

        public void InitAuth(params IAuthPlugin[] plugins)
		{
		    if (plugins.Length == 0)
				throw new WpfException("[PAM] 没有配置任何登录控制");
            // The Conditional attribute means this check runs only in DEBUG builds; in other
            // builds the call is removed.
            ValidLicenseAuthPosition(plugins);
		    // Copies the array, so later changes to the caller's array do not change the chain.
		    mAuthPlugins = plugins.ToList();
        }

        // 如果有LicenseAuth插件，
        // 但不是最后一个，抛出ParameterCheckException异常（参数检查异常）
        [global::System.Diagnostics.Conditional("DEBUG")]
        static void ValidLicenseAuthPosition(IAuthPlugin[] plugins)
        {
            // Only the first LicenseAuth found is checked. Example: [A, LicenseAuth, B] gives idx
            // 1, not 2, so it throws.
            int idx = FindLicenseAuth(plugins);
            if (idx != -1 && idx != plugins.Length - 1)
                throw new Forks.Utils.ParameterCheckException("LicenseAuth必须是pam插件链的最后一个");
        }

        // 如果没有指定LicenseAuth插件的话，返回-1
        static int FindLicenseAuth(IAuthPlugin[] plugins)
        {
            for (int i = 0; i < plugins.Length; ++i)
            {
                if (plugins[i] is LicenseAuth)
                    return i;
            }
            return -1;
        }
		#endregion

		/// <summary>
		/// Uses the same format as the key in Add, so the result works with TryGet and SignOut.
		/// </summary>
		public static string GetUserTicket(WpfUser user)
		{
			var loginTag = user.UserTag.ToString("N");

			return loginTag;
		}
	}

	/// <summary>
	/// 强行将指定用户注销
	/// </summary>
	[FendaVan.WebPluginFramework.BLExport]
	public class ForceUserLogout : IBLMethod
	{
		/// <summary>
		/// Only callers holding this role may force a logout.
		/// </summary>
		private static readonly IEnumerable<IBLValidator> mValidators
			= new IBLValidator[] { new RoleValidator("System.系统维护.用户管理") };

		public void Execute(IBMContext context, DomainSpace space)
		{
			var username = space.As<string>("Name");

			var users = from item in Global.EasyAuth.GetUsers()
						where item.Name == username
						select item;
			// Matches by name, so every session of that user is signed out. ToList copies the
			// matches first, so SignOut runs outside the query.
			var list = users.ToList();
			foreach (WpfUser user in list)
			{
				Global.EasyAuth.SignOut(user.UserTag.ToString("N"));
			}
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return mValidators; }
		}
	}
}
