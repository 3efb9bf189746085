/*
 * Business interface, backed by GroupBL, for user groups. It inserts, updates, deletes and loads
 * groups by ID, saves a group's roles, and adds or removes member users by ID.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using IDbTransaction = System.Data.IDbTransaction;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Collections.Generic;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.Security
{
    [BusinessInterface(typeof(GroupBL))]
    public interface IGroupBL
    {
        void Insert(Group group);
        void Update(Group group);
        void Delete(long group_ID);

        Group Load(long group_ID);

        [LogicName("设置权限")]
        void SaveRoles(IUserGroup group);

        void AddUsers(long groupID, IList<long> users);
        void RemoveUsers(long groupID, IList<long> users);

        /// <summary>
        /// 获得用户拥有到的权限
        /// </summary>
        long GetPermission(Plugin plugin, long userID, string group);
        /// <summary>
        /// 获得角色拥有的权限
        /// </summary>
        long GetGroupPermission(Plugin plugin, long gropID, string group);
    }
}
