/*
 * Handles domain users, which link a system user to a domain. It can create a new login and its
 * domain user together, or add an existing user to the domain, and a user cannot be added twice to
 * the same domain. It looks users up by user and domain, caches loaded domain users by ID, and
 * replaces a user's whole role set at once, clearing the role cache so the new roles apply.
 */
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Caching;

using System;
using System.Collections.Generic;
using System.Web.Security;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Security;

namespace QUASALIA.B3Frameworks.BL {
    public class DomainUserBL : DomainBaseInfoBL<DomainUser>, IDomainUserBL {
        /// <summary>
        /// Shared instance made through BIFactory for callers that have no BL of their own.
        /// </summary>
        public static IDomainUserBL Instance = BIFactory.Create<IDomainUserBL>();

        protected override void beforeSave(DomainUser dmo) {
            // The display name is always overwritten with the linked user's name before saving.
            dmo.Name = dmo.User_Name;
            base.beforeSave(dmo);
        }

        public DomainUser LoadByUser(Int64 domainID, Int64 userID) {
            var query = new DmoQuery(typeof(DomainUser));
            query.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
            query.Where.Conditions.Add(DQCondition.EQ("Domain_ID", domainID));
            query.Range = SelectRange.Top(1);
            // Returns the first DomainUser that matches both the user and the domain.
            return (DomainUser)Session.ExecuteScalar(query);
        }

        protected override void beforeInsert(DomainUser dmo) {
            // One DomainUser per pair of User_ID and Domain_ID.
            if (InnerBLUtil.ExistsDmo<DomainUser>(Session, dmo, "User_ID", "Domain_ID")) {
                throw new ApplicationException("当前用户已经是此板块的用户");
            }
        }

        /// <summary>
        /// Rejects a name that any WpfUser already has, creates the login through IUserBL with the
        /// given role schema, and then inserts a domain user for it. A null remark becomes an empty
        /// string.
        /// </summary>
        public void CreateDomainUser(String username, String password, String roleSchema, String remark) {
            if (InnerBLUtil.ExistsDmo<WpfUser>(Session, new Tuple<String, Object>("Name", username))) {
                throw new ApplicationException(String.Format("用户名{0}已在系统中存在", username));
            }
            var userBL = BIFactory.Create<IUserBL>(this);
            var user = userBL.Create(username, password, roleSchema, remark ?? String.Empty);
            // The session is run here, before the new user's ID is copied into the domain user.
            Session.Go();
            var du = new DomainUser();
            InitNewDmo(du);
            du.User_ID = user.ID;
            du.Remark = user.Remark;
            Insert(du);
        }

        public void AddSelectedUser(Int64 userID) {
            var dmo = new DomainUser {
                User_ID = userID
            };
            // InitNewDmo runs after User_ID is set, so the template, domain and other defaults are
            // applied around the chosen user.
            InitNewDmo(dmo);
            Insert(dmo);
        }

        public DomainUser GetCachedUser(Int64 domainUserID) {
            var key = CreateCacheKey(domainUserID);
            // The key has the form "DomainUser_" plus the ID, for example "DomainUser_42". On a
            // miss, Load fills the cache.
            return CacheManager.GetOrSet(key, non => Load(domainUserID));
        }

        private static string CreateCacheKey(long domainUserID) {
            return "DomainUser_" + domainUserID;
        }

        /// <summary>
        /// Deletes all the user's role rows and inserts one row for each role in the list, so an
        /// empty list leaves the user with no direct roles. The role cache for this user is cleared
        /// last.
        /// </summary>
        public void SaveAllRoles(DomainUser mDomainUser, IList<RoleBase> roleList) {
            var domQuery = new DQDeleteDom(typeof(DomainUserRole));
            domQuery.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", mDomainUser.ID));
            Session.ExecuteNonQuery(domQuery);
            foreach (var item in roleList) {
                Session.Insert(new DomainUserRole {
                    DomainUser_ID = mDomainUser.ID,
                    Plugin = item.Plugin,
                    RoleBits = item.RoleBits,
                    RoleGroup = item.RoleGroup
                });
            }
            DomainUserUtil.ClearRoleCache(new Int64[] { mDomainUser.ID });
        }
    }
}
