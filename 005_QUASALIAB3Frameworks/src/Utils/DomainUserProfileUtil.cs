/*
 * Loads and saves per-user profile objects for the current domain user, with a cache in front of
 * the database. Load keys the cache by profile type and user ID. On a cache miss it queries the
 * profile whose ID equals the user ID, and creates an unsaved one if none exists. Save writes the
 * profile in a transaction and then removes the cache entry, so the next Load reads from the
 * database again.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Caching;
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class DomainUserProfileUtil
    {
        /// <summary>
        /// 加载域用户的个性设置
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static DomainUserProfileBase Load(Type type)
        {
            // type must derive from DomainUserProfileBase, and PCheck rejects any other type.
            PCheck.IsTrue(typeof(DomainUserProfileBase).IsAssignableFrom(type));
            long domainUserID = DomainContext.Current.DomainUser.ID;

            string key = CreateCacheKey(type, domainUserID);

            return (DomainUserProfileBase)CacheManager.GetOrSet(key, emptyArgu =>
            {
                DmoQuery query = new DmoQuery(type);
                query.Where.Conditions.Add(DQCondition.EQ("ID", domainUserID));
                query.Range = SelectRange.Top(1L);
                // The query looks up one row, keyed by the user ID, which the profile shares as
                // its own ID.
                DomainUserProfileBase resultdmo = query.EExecuteScalar<DomainUserProfileBase>();

                if (resultdmo == null)
                {
                    // A missing profile yields a new instance that carries the user's ID. It is
                    // not saved but is still cached.
                    resultdmo = (DomainUserProfileBase)Activator.CreateInstance(type);
                    resultdmo.ID = domainUserID;
                }

                return resultdmo;
            });
        }

        public static T Load<T>() where T : DomainUserProfileBase, new()
        {
            return (T)Load(typeof(T));
        }

        static string CreateCacheKey(Type type, long domainUserID)
        {
            // Example: type full name X and user 42 give DomainUserProfileCache_X_42.
            return string.Format("DomainUserProfileCache_{0}_{1}", type.FullName, domainUserID);
        }

        /// <summary>
        /// 保存域用户个性设置
        /// </summary>
        /// <param name="profile"></param>
        public static void Save<T>(T profile) where T : DomainUserProfileBase
        {
            long domainUserID = DomainContext.Current.DomainUser.ID;
            // Users may save only their own profile, and this check runs before any database work.
            if (profile.ID != domainUserID)
                throw new Exception("抱歉,您不能替他人保存板块用户个性设置");

            using (TransactionContext context = new TransactionContext())
            {
                context.Session.AddUpdateOrInsert(profile);//插入或者更新dmo
                context.Commit();
            }

            // The cache entry is dropped only after the commit, so the next Load fetches the saved
            // row.
            CacheManager.Remove(CreateCacheKey(typeof(T), domainUserID));

        }
    }
}
