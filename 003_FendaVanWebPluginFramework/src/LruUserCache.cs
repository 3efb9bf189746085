/*
 * Keeps an in-process cache of up to 1024 recently used users, keyed by their tag GUID. GetByTag
 * answers the fixed internal-user tag directly. For other tags, the cache loads missing entries
 * with doGet. doGet asks the main system, while impersonating the internal user, for the user name
 * behind the ticket, then loads the local user record and stamps it with the tag. Add and Remove
 * let callers seed or evict entries directly.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils.Collections;
using System.Threading;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 本地缓存最近访问的用户，限定大小LRU.
    /// </summary>
    internal sealed class LruUserCache
    {
        /// <summary>
        /// Capacity is 1024. The constructor's loader returns null, and GetByTag passes doGet as
        /// the loader it actually uses.
        /// </summary>
        private readonly LruCache<Guid, WpfUser> mUsers = new LruCache<Guid, WpfUser>(1024, tag => null);

        /// <summary>
        /// 可以借此取得已经缓存的用户
        /// </summary>
        /// <returns></returns>
        public IEnumerable<WpfUser> GetUsers()
        {
            return mUsers.Values;
        }

        /// <summary>
        /// 加入用户到再缓用户中
        /// </summary>
        public WpfUser Add(WpfUser user)
        {
			// If the tag is already cached, the ArgumentException is swallowed. The argument is
			// still returned, even though a different instance may be the one in the cache.
			try
			{
				mUsers.Add(user.UserTag, user);
			}
			catch (ArgumentException)
			{
				// ignore conflict
			}

            return user;
        }

        WpfUser mInternalUser;

        internal WpfUser InternalUser
        {
            get
            {
                // Created on first access and reused afterwards. The internal user never enters
                // the LRU, so it cannot be evicted.
                return LazyInitializer.EnsureInitialized(ref mInternalUser, () =>
                {
                    var internalUser = BIFactory.Create<IUserBL>().Get("internal");
                    internalUser.UserTag = WpfUser.InternalUserTag;
                    return internalUser;
                });
            }
        }

        static WpfUser doGet(Guid tag)
        {
            DomainSpace space = new DomainSpace();
            // The ticket is the tag in the "N" format: 32 hex digits with no hyphens.
            space["ticket"] = tag.ToString("N");
            using (new BL.ImpersonateInternalUser())
            {
                RemoteBL.Call("/MainSystem/Main/Auth/GetUserNameByTicket", space);
            }

            var userName = space.As<string>("result");
            // An empty name means the ticket is not tied to a logged-in user, so the caller has to
            // log in again.
            if (userName.Length == 0)
            {
                throw new NeedLoginException();
            }

            var user = BIFactory.Create<IUserBL>().Get(userName);

            if (user == null)
            {
                throw new WpfException(string.Format("User '{0}'不在本地数据库中", userName));
            }

            // Stamping the tag keeps the user's UserTag equal to the key it is cached under.
            user.UserTag = tag;

            return user;
        }

        /// <summary>
        /// 通过Tag来取得用户
        /// </summary>
        /// <param name="tag">用户唯一的Tag</param>
        /// <returns>缓存的用户对象</returns>
        public WpfUser GetByTag(Guid tag)
        {
            if (tag == WpfUser.InternalUserTag)
            {
                return InternalUser;
            }

            return mUsers.Get(tag, doGet);
        }

        public void Remove(Guid key)
        {
            mUsers.Remove(key);
        }
    }
}
