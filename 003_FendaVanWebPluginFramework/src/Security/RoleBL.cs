/*
 * Stores role bits per user, plugin and role group, and answers permission lookups through a cache
 * held on each WpfUser. Save upserts one UserRole and SaveAll replaces all of a user's rows. Both
 * then clear the role cache on the passed user and on every cached user with the same ID, since
 * these may be different objects. For user administrators, Get returns a fixed answer. Otherwise
 * it reads a 32-entry LRU cache keyed by plugin and role group. The cache's loader combines direct
 * bits with bits granted through groups and filters the result through the user's role schema.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils.Collections;

namespace FendaVan.WebPluginFramework.Security
{
    ///<summary> 企业应用框架实现的角色授权业务接口。 </summary>
    public class RoleBL : BusinessClass, IRoleBL
    {
        #region IRoleBL 成员

        ///<summary> 实现<see cref="IRoleBL.Save(Plugin,WpfUser,String,Int32)"/>方法。 </summary>
        public void Save(Plugin plugin, WpfUser user, String roleGroup, Int32 roleBits)
        {
            PluginManager.Current.CheckRoleGroup(plugin, roleGroup);

            Session.AddUpdateOrInsert(new UserRole(user.ID, plugin.Name, roleGroup, roleBits));
            user.RoleCache = null;
            //清除该用户的缓存
            ClearRoleCache(user.ID);
        }

        ///<summary>
        ///清除该用户的角色缓存
        ///</summary>
        ///<param name="uid"></param>
        private static void ClearRoleCache(Int64 uid)
        {
            foreach (var u in Wpf.UsersCache.GetUsers())
            {
                if (u.ID == uid)
                {
                    u.RoleCache = null;
                }
            }

        }

        ///<summary> 实现<see cref="IRoleBL.Get"/>方法。 </summary>
        [Transaction( TransactionOption.Ignore )]
        public Int64 Get(Plugin plugin, WpfUser user, String roleGroup)
        {
            // For example, an administrator asking about plugin "System" and role group "系统维护"
            // gets 1, and any other pair gets 0. This branch runs before CheckRoleGroup, so
            // administrator lookups skip that check.
            if (user.IsUserAdmin)
            {
                //系统管理员，只拥有系统维护的权限，其他权限需要通过分配来获得
                return (plugin.Name == "System" && roleGroup == "系统维护") ? 1 : 0;
            }

            PluginManager.Current.CheckRoleGroup(plugin, roleGroup);
            return GetRoleCache(user)[Tuple.Create(plugin, roleGroup)];
        }

        ///<summary> 实现<see cref="IRoleBL.GetAll"/>方法。 </summary>
        public DmoCollection<UserRole> GetAll(WpfUser user)
        {
            DmoQuery query = new DmoQuery(typeof(UserRole));
            query.Where.Conditions.Add(DQCondition.EQ("UserID", user.ID));
            DmoCollection<UserRole> roles = new DmoCollection<UserRole>();
            Session.Fill(roles, query);
            return roles;
        }

        ///<summary> 实现<see cref="IRoleBL.SaveAll"/>方法。 </summary>
        public void SaveAll(WpfUser user, IList<RoleBase> roles)
        {
            DQDeleteDom dDom = new DQDeleteDom(typeof(UserRole));
            dDom.Where.Conditions.Add(DQCondition.EQ("UserID", user.ID));
            // The existing rows are deleted first, so the list passed in replaces the user's roles
            // rather than adding to them.
            Session.ExecuteNonQuery(dDom);

            foreach (RoleBase rb in roles)
            {
                // Zero-bit entries are not stored, and the cache loader reads a missing row as 0
                // through rbQuery ?? 0, so the effect is the same.
                if (rb.RoleBits != 0)
                {
                    Session.Insert(new UserRole { Plugin = rb.Plugin, RoleBits = rb.RoleBits, RoleGroup = rb.RoleGroup, UserID = user.ID });
                }
            }

            user.RoleCache = null;
            //清除该用户的缓存
            ClearRoleCache(user.ID);
        }
        #endregion

        private static IOnLoadObjectCache<Tuple<Plugin, String>, Int64> GetRoleCache(WpfUser user)
        {
            // EnsureInitialized builds the cache only while the field is null, so after Save or
            // SaveAll clears it, the next Get starts a fresh cache.
            return LazyInitializer.EnsureInitialized(ref user.RoleCache, () =>
                        new LruCache<Tuple<Plugin, String>, Int64>(32, key =>
                        {
                            using (IDmoSessionWithTransaction s = Dmo.NewSession(SessionBehaviors.NewConnection))
                            {
                                //用户直接授权的权限
                                var rbQuery =
                                    (Int64?)s.ExecuteSqlScalar(
                                        "SELECT RoleBits FROM WPF_UserRoles WHERE UserID=@UserID AND Plugin=@Plugin AND RoleGroup=@RoleGroup",
                                        "@UserID;@Plugin;@RoleGroup", user.ID, key.Item1.Name, key.Item2);
                                //加上通过用户组传递过来的权限
                                var gbl = BIFactory.Create<IGroupBL>(new TransactionContext(s));
                                var rightFromGroup = gbl.GetPermission(key.Item1, user.ID, key.Item2);
                                // For example, direct bits 5 and group bits 2 combine to 7 before
                                // the schema's Filter, and the filtered value is what the cache
                                // keeps.
                                return
                                    Wpf.Settings.RoleSchemas[user.RoleSchema].Filter(key.Item1, key.Item2,
                                                                                      rightFromGroup | (rbQuery ?? 0));
                            }
                        }));
        }
    }
}
