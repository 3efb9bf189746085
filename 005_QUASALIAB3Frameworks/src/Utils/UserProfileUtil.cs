/*
 * Loads and saves the current user's profile objects, keeping one cached copy per profile type and
 * user. Load serves the profile from the cache, or else queries the row whose ID equals the user's
 * ID and falls back to a new unsaved instance. Save writes only the current user's profile inside
 * a transaction, first running registered BeforeSaveProfile hooks and the profile's own
 * BeforeSave. It then drops the cache entry, so the next Load reads the profile again.
 */
using System;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Caching;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class UserProfileUtil
    {
        public static T Load<T>()
            where T : UserProfileBase, new()
        {
            return (T)Load(typeof(T));
        }

        public static UserProfileBase Load(Type type)
        {
            long userID = BLContext.User.ID;
            string key = CreateCacheKey(type, userID);

            // When no row is found, a default instance with its ID set to the user is returned and
            // cached without being saved.
            return CacheManager.GetOrSet<UserProfileBase>(key, emptyArgu =>
            {
                DmoQuery dmoQuery = new DmoQuery(type);

                dmoQuery.Where
                    .Conditions
                    .Add(DQCondition.EQ("ID", BLContext.User.ID));

                dmoQuery.Range = SelectRange.Top(1);

                var result = dmoQuery.EExecuteScalar<UserProfileBase>();
                if (result == null)
                {
                    result = (UserProfileBase)Activator.CreateInstance(type);
                    result.ID = userID;
                }
                return result;
            });
        }

        private static string CreateCacheKey(Type type, long userID)
        {
            // For example, type Ns.Prefs and user 42 give UserProfileCache_Ns.Prefs_42.
            return string.Concat("UserProfileCache_",
                                    type.FullName,
                                    "_",
                                    userID);
        }

        public static void Save<T>(T profile)
            where T : UserProfileBase
        {
            // Profiles are keyed by user ID, so the profile's ID must equal the current user's.
            if (profile.ID != BLContext.User.ID)
            {
                throw new ApplicationException("抱歉，您不能替他人保存用户个性设置");
            }

            using (TransactionContext context = new TransactionContext())
            {
                //调用外层的保存扩展接口
                foreach (var ioc in TypeIOCCenter.GetIOCList<IOCs.BeforeSaveProfile<T>>(typeof(UserProfileUtil)))
                {
                    ioc.Invoke(context, profile);
                }
                profile.BeforeSave(context);
                context.Session.AddUpdateOrInsert(profile);
                context.Commit();
            }

            // This runs only after Commit succeeds. The key uses typeof(T), so T must be the same
            // type the profile was loaded with, or the cached copy remains.
            CacheManager.Remove(CreateCacheKey(typeof(T), BLContext.User.ID));
        }

        public class IOCs
        {
            public interface BeforeSaveProfile<T>
            {
                void Invoke(IDmoContext context, T profile);
            }
        }

    }
}
