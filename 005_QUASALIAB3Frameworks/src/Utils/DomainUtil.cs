/*
 * Helpers for working with domains: each domain is a bit in a 64-bit permission mask, and queries
 * can be filtered automatically by that bit. Other helpers stamp new objects with the current
 * domain, list a login user's domains, and create per-domain config folders on demand.
 * AddDomainPermissionLimit defaults to the query's root type and alias. It adds the bit test when
 * that type implements IDomainPermissionLimit, then follows each
 * DomainPermissionLimitedDmoAttribute with a left join and recurses into the joined type.
 * Throughout, only the "employee" role schema counts as a domain user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Web;

using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BO;

using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using Forks.Utils.Caching;
using Forks.EnterpriseServices.DomainObjects2;
using System.Collections.Concurrent;
using System.Reflection;
using Forks.Utils.TypeDescs;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3System;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class DomainUtil
    {
        /// <summary>
        /// 是否属于该域
        /// </summary>
        /// <param name="domainPermission">域权限标识</param>
        /// <param name="domainID">域ID</param>
        /// <returns></returns>
        public static bool HasDomainPermissin(long domainPermission, long domainID)
        {
            // For example, branch ID 3 tests bit 2, so a mask of 0b0100 passes; branch IDs 1 to 64
            // map to distinct bits.
            return !((domainPermission & (1L << (int)domainID - 1)) == 0);
        }

        /// <summary>
        /// 添加域权限控制
        /// </summary>
        /// <param name="query"></param>
        /// <param name="dmoType">查询的实体类</param>
        /// <param name="joinAlias">实体类表别名</param>
        public static void AddDomainPermissionLimit(DQueryDom query, Type dmoType = null, JoinAlias joinAlias = null)
        {
            // 管理员无需验证域权限
            if (BLContext.User.IsInRole("B3Frameworks.系统维护.所有板块授权"))
            {
                // Users with the all-branches role skip every filter, including those on joined
                // tables.
                return;
            }

            //当不指定时，使用root类型
            if (dmoType == null)
            {
                // Without an explicit type, the .NET type of the query's root source is checked.
                dmoType = query.From.RootSource.Alias.DmoSource.DmoClass.NeedDotNetType();
            }

            if (joinAlias == null)
            {
                // The condition added below keeps rows whose DomainPermission has the current
                // domain's bit set; for example, domain 2 requires bit value 2.
                joinAlias = query.From.RootSource.Alias;
            }

            //验证本板块权限
            if (typeof(IDomainPermissionLimit).IsAssignableFrom(dmoType))
            {
                //and ({0}.DomainPermission & {1}) > 0
                ((DQGroupCondition)query.Where).Conditions.Add(DQExpression.InEQ(
                    DQExpression.BitAnd(DQExpression.Field(joinAlias, "DomainPermission"), DQExpression.Value(1L << (int)DomainContext.Current.ID - 1))
                    , DQExpression.ConstValue(0)));
            }

            //验证相关表权限
            object[] attributeList = dmoType.GetCustomAttributes(typeof(DomainPermissionLimitedDmoAttribute), true);
            // Each attribute names a related type and a key on this type. The related table is
            // left-joined on its ID matching that key, then checked in turn under its own new
            // alias.
            foreach (DomainPermissionLimitedDmoAttribute att in attributeList)
            {
                JoinAlias joinedAlias = new JoinAlias(att.JoinedType);
                query.From.AddJoin(JoinType.Left, new DQDmoSource(joinedAlias), DQCondition.EQ(joinedAlias, "ID", joinAlias, att.SelfKey));
                // The recursive call repeats the admin check, then applies the joined type's own
                // mask test and attributes.
                AddDomainPermissionLimit(query, att.JoinedType, joinedAlias);
            }
        }

        /// <summary>
        /// 为不需要独立输入Domain_ID的对象设置当前Domain_ID
        /// </summary>
        /// <param name="dmo"></param>
        public static void InitNewDmo(IWithinDomain dmo)
        {
            // Any Domain_ID already on the object is overwritten with the current domain.
            dmo.Domain_ID = DomainContext.Current.ID;
        }

        #region DomainUser

        /// <summary>
        /// 获取用户所在的域
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static IList<Tuple<string, long>> GetUserDomains(long userID)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(DomainUser)));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("User_ID", userID));
            query.Columns.Add(DQSelectColumn.Field("Domain_Name"));
            query.Columns.Add(DQSelectColumn.Field("Domain_ID"));
            // Returns one name/ID pair per DomainUser row for the login user.
            return query.EExecuteList<string, long>();
        }

        #endregion

        #region ConfigFolderRelated
        /// <summary>
        /// 得到域文件夹
        /// </summary>
        /// <param name="domainID">域ID</param>
        public static string GetDomainRootConfigFolder(long domainID)
        {
            // DomainConfigs and the domain subfolder are created if missing, so callers can write
            // to the result straight away. For domain 7 the result is
            // ConfigFolder/DomainConfigs/7.
            string folder = Path.Combine(FendaVan.WebPluginFramework.Wpf.Settings.ConfigFolder, "DomainConfigs");
            if (!FS.DirectoryExists(folder))
            {
                FS.CreateDirectory(folder);
            }
            string domainFolder = Path.Combine(folder, domainID.ToString());
            if (!FS.DirectoryExists(domainFolder))
            {
                FS.CreateDirectory(domainFolder);
            }
            return domainFolder;
        }

        /// <summary>
        /// 得到当前域文件夹
        /// </summary>
        public static string GetCurrentDomainConfigFolder()
        {
            return GetDomainRootConfigFolder(DomainContext.Current.ID);
        }
        #endregion

        /// <summary>
        /// 是否为域角色
        /// </summary>
        /// <param name="roleSchema">角色类型</param>
        /// <returns></returns>
        public static bool IsInDomainUser(string roleSchema)
        {
            // IsDomainManager and CurrentUserIsInDomain repeat this same "employee" test inline.
            return roleSchema == "employee";
        }

        public static string GetCurrentUserSubSystem()
        {
            var mUser = BLContext.User;
            //domain user
            if (IsInDomainUser(mUser.RoleSchema))
            {
                // Domain users get the name of the current domain's system.
                string result = DomainContext.Current.CurrentSystem.Name;
                return result;
            }
            //System Debug
            else if (SubSystem.DEBUGSYSTEM.Name == HttpContext.Current.Request.QueryString["SubSystem"])
            {
                // Non-domain users get the debug subsystem only when the SubSystem query string
                // names it; this branch needs a live HTTP request.
                return SubSystem.DEBUGSYSTEM.Name;
            }
            // All other users get a name built from their schema; a schema named x gives
            // "RoleSchema_x".
            return string.Format("RoleSchema_{0}", mUser.RoleSchema);
        }

        /// <summary>
        /// 当前登录用户是否是域用户
        /// </summary>
        public static bool CurrentUserIsInDomain
        {
            get
            {
                // A missing user gives false here, while GetCurrentUserSubSystem reads the user
                // without a null check.
                return BLContext.User != null && BLContext.User.RoleSchema == "employee";
            }
        }
    }
}
