/*
 * Computes and caches the role bitmask a domain user holds for a plugin and role group, and
 * answers whether a domain user belongs to a group. Role lookups go through one LRU cache per
 * domain user, keyed by role group, plugin name and domain user ID. On a miss, a new session ORs
 * the user's own bits with the bits granted through its groups, or uses -1 for a domain manager,
 * and then applies the user's role schema filter. Group ID lists are kept in the shared
 * CacheManager under a string key for each user. Raising the group-changed event evicts both
 * caches for the listed users, so it should be raised after memberships or roles change; later
 * lookups then reload from the database.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils.Caching;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using static FendaVan.WebPluginFramework.Wpf;
using QUASALIA.B3Frameworks.BO;
using Forks.Utils;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3Frameworks.BL;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class DomainUserUtil
    {
        /// <summary>
        /// The event starts with OnDomainUsersGroupChanged already attached, so raising it always
        /// clears both caches. While that handler stays attached, the delegate invoked in
        /// RaiseDomainUsersGroupChangedEvent is never null.
        /// </summary>
        public static event EventHandler<EventArgs<IList<long>>> DomainUsersGroupChanged = OnDomainUsersGroupChanged;

        /// <summary>
        /// 域用户变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userID"></param>
        static void OnDomainUsersGroupChanged(object sender, EventArgs<IList<long>> userID)
        {
            // Each listed ID is evicted from the role cache and from the group cache; a list with
            // a null Value throws here.
            ClearRoleCache(userID.Value.ToArray());
            ClearUsersGroupCache(userID.Value);
        }

        /// <summary>
        /// 当域用户变化时，触发该事件
        /// </summary>
        /// <param name="userIDList"></param>
        public static void RaiseDomainUsersGroupChangedEvent(IList<long> userIDList)
        {
            // A fresh object is passed as sender, so handlers can get nothing useful from it.
            DomainUsersGroupChanged(new object(), new EventArgs<IList<long>>(userIDList));
        }

        // 域中用户权限缓存
        static ConcurrentDictionary<long, IOnLoadObjectCache<DomainUserRoleCacheKey, long>> mRoleCacheDic = new ConcurrentDictionary<long, IOnLoadObjectCache<DomainUserRoleCacheKey, long>>();

        /// <summary>
        /// Equality compares the user ID, role group and plugin name rather than object identity,
        /// so separate DomainUser or Plugin instances for the same records share one cache entry. A
        /// null Plugin or DomainUser throws in both GetHashCode and Equals.
        /// </summary>
        struct DomainUserRoleCacheKey
        {
            public string RoleGroup { get; set; }

            public Plugin Plugin { get; set; }

            public DomainUser DomainUser { get; set; }

            public override int GetHashCode()
            {
                // The tuple hash combines the same three values that Equals compares, which keeps
                // equal keys in the same bucket; a null RoleGroup hashes without error.
                return new Tuple<string, string, long>(this.RoleGroup, this.Plugin.Name, this.DomainUser.ID).GetHashCode();
            }

            public override bool Equals(object obj)
            {
                // The cast assumes obj is a DomainUserRoleCacheKey; any other type throws
                // InvalidCastException instead of returning false.
                DomainUserRoleCacheKey t = (DomainUserRoleCacheKey)obj;
                return this.DomainUser.ID == t.DomainUser.ID && this.RoleGroup == t.RoleGroup && this.Plugin.Name == t.Plugin.Name;
            }
        }

        public static void ClearRoleCache(params long[] domainUserIDList)
        {
            // IDs without a cached entry are skipped, and an empty array does nothing.
            foreach (long l in domainUserIDList)
            {
                if (mRoleCacheDic.ContainsKey(l))
                {
                    IOnLoadObjectCache<DomainUserRoleCacheKey, long> r;
                    // TryRemove does not fail on a missing key, so another thread removing the
                    // entry between the check and this call does no harm.
                    mRoleCacheDic.TryRemove(l, out r);
                }
            }
        }

        public static void ClearAllRoleCache()
        {
            // Drops the caches of all users; each user gets a new empty one on their next lookup.
            mRoleCacheDic.Clear();
        }

        /// <summary>
        /// 获取当前域结点的用户角色（包括用户自己的角色和所在组角色的并集）
        /// </summary>
        /// <param name="roleGroup"></param>
        /// <param name="plugin"></param>
        /// <returns></returns>
        public static long  GetCurrentDomainUserRole(string roleGroup, Plugin plugin)
        {
            DomainUser mDomainUser = DomainContext.Current.DomainUser;
            // GetOrAdd's factory may run more than once under contention, but only one cache per
            // user is stored. Each cache holds up to 32 role-group/plugin entries and loads misses
            // through GetUserRole.
            IOnLoadObjectCache<DomainUserRoleCacheKey, long> t = mRoleCacheDic.GetOrAdd(mDomainUser.ID, (p1) =>
            {
                return new LruCache<DomainUserRoleCacheKey, long>(32, p2 => GetUserRole(p2));
            });

            DomainUserRoleCacheKey mCacheKey = new DomainUserRoleCacheKey()
            {
                RoleGroup = roleGroup,
                Plugin = plugin,
                DomainUser = mDomainUser
            };
            // The indexer returns the cached value or loads it; the value is stored after the
            // schema filter has been applied.
            return t[mCacheKey];
        }

        private static long GetUserRole(DomainUserRoleCacheKey key)
        {
            // If the user row has RoleBits 0b0101 and the user's groups grant 0b0010 and 0b1000, r
            // becomes 0b1111. A domain manager gets -1, which has all 64 bits set, before
            // filtering.
            long r = 0;
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                if (!IsDomainManager(session, key.DomainUser))
                {
                    r = (_GetUserRole(session, key) ?? 0) | (_GetGroupRole(session, key) ?? 0);
                }
                else
                {
                    r = -1;
                }
            }
            // The filter is chosen by the user's role schema name, and the filtered value, not r,
            // is what ends up cached.
            return Settings.RoleSchemas[key.DomainUser.User_RoleSchema].Filter(key.Plugin, key.RoleGroup, r);
        }

        static bool IsDomainManager(IDmoSession session, DomainUser domainUser)
        {
            // Only employee-schema users can be domain managers; other users return false without
            // a query.
            if (domainUser.User_RoleSchema != "employee")
            {
                return false;
            }

            // The user is a manager when a Domain_Manager row matches the user's domain and login
            // user. Domain_ID.Value throws if the domain user has no domain.
            return InnerBLUtil.ExistsDmo<Domain_Manager>(session, new Tuple<string, object>("Domain_ID", domainUser.Domain_ID.Value), new Tuple<string, object>("User_ID", domainUser.User_ID));
        }

        public static bool IsDomainManager(DomainUser domainUser)
        {
            // This overload opens its own session for callers that have none.
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                return IsDomainManager(session, domainUser);
            }
        }

        static long? _GetUserRole(IDmoSession session, DomainUserRoleCacheKey key)
        {
            // Reads RoleBits from the DomainUserRole row that matches this domain user, plugin
            // name and role group; a null result becomes 0.
            long? r = InnerBLUtil.GetDmoProperty<DomainUserRole, long?>(session, "RoleBits", true, new Tuple<string, object>("DomainUser_ID", key.DomainUser.ID), new Tuple<string, object>("Plugin", key.Plugin.Name), new Tuple<string, object>("RoleGroup", key.RoleGroup));

            return r ?? 0;
        }

        static long? _GetGroupRole(IDmoSession session, DomainUserRoleCacheKey key)
        {
            //查询用户所在的组
            JoinAlias groupAlias = new JoinAlias(typeof(DomainUserGroup));
            // The first inner join keeps only groups linked to this domain user through
            // DomainUserGroupRelation.
            JoinAlias relationAlias = new JoinAlias(typeof(DomainUserGroupRelation));
            DQueryDom groupQuery = new DQueryDom(groupAlias);
            groupQuery.From.AddJoin(JoinType.Inner
                , new DQDmoSource(relationAlias)
                , DQCondition.And(
                    DQCondition.EQ(relationAlias, "DomainUser_ID", key.DomainUser.ID),
                    DQCondition.EQ(relationAlias, "DomainUserGroup_ID", groupAlias, "ID")));
            ((DQGroupCondition)groupQuery.Where).Conditions.Add(DQCondition.EQ("Domain_ID", key.DomainUser.Domain_ID));
            ((DQGroupCondition)groupQuery.Where).Conditions.Add(DQCondition.EQ("RoleSchema", key.DomainUser.User_RoleSchema));

            //查询组对应的角色
            JoinAlias roleAlias = new JoinAlias(typeof(DomainUserGroupRole));
            // The second inner join pulls each group's role row for this plugin and role group.
            // Groups without such a row drop out.
            groupQuery.From.AddJoin(JoinType.Inner
                , new DQDmoSource(roleAlias)
                , DQCondition.And(
                    DQCondition.EQ(roleAlias, "DomainUserGroup_ID", groupAlias, "ID"),
                    DQCondition.EQ(roleAlias, "Plugin", key.Plugin.Name),
                    DQCondition.EQ(roleAlias, "RoleGroup", key.RoleGroup)));
            groupQuery.Columns.Add(DQSelectColumn.Field("RoleBits", roleAlias));
            long r = 0;
            // Bits from all matching groups are ORed together, so a user with no matching groups
            // gets 0.
            foreach (long v in groupQuery.EExecuteList<long>())
            {
                r |= v;
            }
            return r;
        }

        public static void ClearRoleCacheByUser(IDmoSession session, long userID)
        {
            // A login user can have one DomainUser row for each domain, and the role cache is
            // keyed by DomainUser ID. So the IDs of all of that user's rows are collected here and
            // cleared.
            DQueryDom q = new DQueryDom(new JoinAlias(typeof(DomainUser)));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ("User_ID", userID));
            q.Columns.Add(DQSelectColumn.Field("ID"));
            ClearRoleCache(q.EExecuteList<long>(session).ToArray());
        }

        /// <summary>
        /// 获取当前登录用户对应的员工，如果域不匹配则返回null
        /// </summary>
        /// <returns></returns>
        public static Employee GetCurrentBindingMinEmployee()
        {
            // Returns null when no employee is bound, or when the bound employee belongs to a
            // domain other than the current one.
            long? epID = GetCurrentBindingEmployeeID();
            if (epID != null)
            {
                Employee e = BIFactory.Create<IEmployeeBL>().LoadMinDmo(epID.Value);
                if (e != null && e.Domain_ID == DomainContext.Current.ID)
                {
                    return e;
                }
            }
            return null;
        }

        static long? GetCurrentBindingEmployeeID()
        {
            // Non-employee users throw here rather than getting null, so
            // GetCurrentBindingMinEmployee is only usable by employees.
            if (BLContext.User.RoleSchema != "employee")
            {
                throw new Exception("当前用户不是员工类型");
            }

            DQueryDom query = new DQueryDom(new JoinAlias(typeof(User_Employee)));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            // Selects the Employee_ID of the User_Employee row for the logged-in user.
            query.Columns.Add(DQSelectColumn.Field("Employee_ID"));
            long? epID = (long?)query.EExecuteScalar();
            return epID;
        }

        #region DomainUser Group Manager

        /// <summary>
        /// 创建缓存键
        /// </summary>
        /// <param name="domainUserID"></param>
        /// <returns></returns>
        private static string CreateUsersGroupCacheKey(long domainUserID)
        {
            // For ID 42 this gives "DomainUser_42_GroupIDs". ClearUsersGroupCache builds the same
            // string, so both must stay in step.
            return "DomainUser_" + domainUserID + "_GroupIDs";
        }

        /// <summary>
        /// 清空用户群组缓存
        /// </summary>
        /// <param name="userIDList"></param>
        private static void ClearUsersGroupCache(IList<long> userIDList)
        {
            foreach (long id in userIDList)
            {
                CacheManager.Remove(CreateUsersGroupCacheKey(id));
            }
        }

        /// <summary>
        /// 查询用户所在群组ID列表
        /// </summary>
        /// <param name="domainUserID"></param>
        /// <returns></returns>
        private static IList<long> __queryDomainUserGroupIDs(long domainUserID)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(DomainUserGroupRelation)));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("DomainUser_ID", domainUserID));
            query.Columns.Add(DQSelectColumn.Field("DomainUserGroup_ID"));
            // Unlike _GetGroupRole, this returns every linked group ID without filtering by domain
            // or role schema.
            return query.EExecuteList<long>();
        }

        /// <summary>
        /// 判断指定的用户是否在指定的群组中
        /// </summary>
        /// <param name="domainUserID"></param>
        /// <param name="domainUserGroupID"></param>
        /// <returns></returns>
        public static bool DomainUserIsInGroup(long domainUserID, long domainUserGroupID)
        {
            string key = CreateUsersGroupCacheKey(domainUserID);
            // The list is queried once per user and stays in CacheManager until
            // ClearUsersGroupCache removes it; the lambda ignores its argument.
            IList<long> groups = Forks.Utils.Caching.CacheManager.GetOrSet(key, notused => __queryDomainUserGroupIDs(domainUserID));
            return groups.Contains(domainUserGroupID);
        }

        /// <summary>
        /// 判断指定的用户是否在指定的群组中
        /// </summary>
        /// <param name="domainUserID"></param>
        /// <param name="domainUserGroupID"></param>
        /// <returns></returns>
        public static bool DomainUserIsInGroup(long domainUserID, long? domainUserGroupID)
        {
            if (domainUserGroupID == null)
            {
                // A null group ID counts as not a member and runs no query.
                return false;
            }

            return DomainUserIsInGroup(domainUserID, domainUserGroupID.Value);
        }

        #endregion
    }
}
