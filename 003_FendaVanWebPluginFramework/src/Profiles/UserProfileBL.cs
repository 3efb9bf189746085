/*
 * Persists per-user plugin profiles and serves them from a cache held on each WpfUser. Get builds
 * that cache on first use, keyed by plugin. Its loader reads a profile by an identity made of the
 * plugin's declared user profile type plus UserID. Save upserts the profile and then clears the
 * cache on every cached user with that ID, so the next Get reloads from the database. Delete
 * queues removal of the user's profile for every plugin that declares one.
 */
using System;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils.Collections;

namespace FendaVan.WebPluginFramework.Profiles
{
	///<summary> IUserProfileBL的实现。 </summary>
    [Log(Disabled = true)]
	public class UserProfileBL : BusinessClass, IUserProfileBL
	{
		#region IUserProfileBL 成员

		///<summary> 实现<see cref="IUserProfileBL.Save(Plugin,UserProfileBase)"/>方法。 </summary>
		public void Save([NonDmoType] Plugin plugin, UserProfileBase profile)
		{
		    PCheck.IsNotNull( plugin.Profiles.User, "插件'{0}'没有定义UserProfile", plugin.Name );
            PCheck.Assert(plugin.Profiles.User.Type == profile.GetType(), "'{0}'不是插件'{1}'的UserProfile", profile.GetType().Name, plugin.Name);
            // UserID is the profile's key field and must be assigned before saving.
            PCheck.Assert(profile.UserID > 0, "插件'{0}'的个性设置对象的UserID没有赋值", plugin.Name);

		    Session.AddUpdateOrInsert(profile);
            //调用 IUserProfileBL.Save 方法更新了UserProfile对象，必须清除  Wpf.UsersCache 里面的 GlobalProfile(如果是全局设置)
            //保持内存与数据库里的设置同步，更新个性化后再次调用Wpf.UsersCache.GetUsers() 依然得到的是 内存里没更新前的老数据
            //所以下次自己更改设置时无法起效
            //具体表现为 修改“下拉框的智能排序”后，重置密码会再次登陆到该窗口时依然无法起效
            foreach (WpfUser user in Wpf.UsersCache.GetUsers())
            {
                if (profile.UserID == user.ID)
                {
                    user.ProfileCache = null;
                }
            }
		}

        ///<summary> 实现<see cref="IUserProfileBL.Get(Plugin,WpfUser)"/>方法。 </summary>
        public UserProfileBase Get([NonDmoType] Plugin plugin, WpfUser user)
        {
            PCheck.IsNotNull(plugin.Profiles.User, "插件'{0}'没有定义UserProfile", plugin.Name);
            // A null user, such as a call made with no current user, yields null instead of
            // failing.
            if (user == null) return null;
            return GetCache(user)[plugin];
        }

        private static IOnLoadObjectCache<Plugin, UserProfileBase> GetCache(WpfUser user)
        {
            var cache = user.ProfileCache;
            if (cache != null) return cache;
            cache = new OnLoadObjectCache<Plugin, UserProfileBase>(p =>
            {
                // GetCache is static and the cache outlives this call, so the loader opens its own
                // session instead of using this BL's Session.
                using (IDmoSessionWithTransaction s = Dmo.NewSession(SessionBehaviors.NewConnection))
                {
                    return (UserProfileBase) s.Load(CreateID(p, user.ID));
                }
            });
            // The assignment's value is returned, so the new cache is both stored on the user and
            // handed back.
            return user.ProfileCache = cache;
        }

	    ///<summary> 获取当前用户在指定插件下的个性化信息。 </summary>
		public UserProfileBase Get([NonDmoType] Plugin plugin )
        {
		    return Get(plugin, BLContext.User);
        }

        ///<summary> 实现<see cref="IUserProfileBL.Delete(WpfUser)"/>方法。 </summary>
        public void Delete(WpfUser user)
        {
            foreach( Plugin plugin in PluginManager.Current.Plugins )
            {
                if (plugin.Profiles.User == null) continue;
                Session.AddDelete( CreateID( plugin, user.ID ) );
            }
        }
        #endregion

        private static IDmoIdentity CreateID(Plugin p, Int64 id)
		{
			PropertyHash keys = new PropertyHash(1);
			keys.Add("UserID", id);
			return new DmoIdentity(p.Profiles.User.Type, keys);
		}
    }
}
