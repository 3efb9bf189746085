/*
 * Handles domain user groups: it saves a group's role set and adds or removes members. Role
 * changes delete and re-insert the group's role rows, then clear the role cache of every current
 * member, because a member's roles include those of their groups. Membership changes raise the
 * group-changed event for the users concerned.
 */
using QUASALIA.B3Frameworks.BO;

using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

using System;
using System.Collections.Generic;
using System.Linq;

using FendaVan.WebPluginFramework.Security;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL {
    public class DomainUserGroupBL : DomainBaseInfoBL<DomainUserGroup>, IDomainUserGroupBL {
        /// <summary>
        /// Like the per-user save: the group's roles are fully replaced, and an empty list clears
        /// them.
        /// </summary>
        public void SaveAllRoles(DomainUserGroup group, IList<RoleBase> roleList) {
            var domQuery = new DQDeleteDom(typeof(DomainUserGroupRole));
            domQuery.Where.Conditions.Add(DQCondition.EQ("DomainUserGroup_ID", group.ID));
            Session.ExecuteNonQuery(domQuery);
            foreach (var item in roleList) {
                Session.Insert(new DomainUserGroupRole {
                    DomainUserGroup_ID = group.ID,
                    Plugin = item.Plugin,
                    RoleBits = item.RoleBits,
                    RoleGroup = item.RoleGroup
                });
            }
            DomainUserUtil.ClearRoleCache(GetUserIDArrayByGroup(group.ID));
        }

        /// <summary>
        /// Reads member IDs from DomainUserGroupRelation, one row per user in the group.
        /// </summary>
        private Int64[] GetUserIDArrayByGroup(Int64 groupID) {
            var query = new DQueryDom(new JoinAlias(typeof(DomainUserGroupRelation)));
            query.Where.Conditions.Add(DQCondition.EQ("DomainUserGroup_ID", groupID));
            query.Columns.Add(DQSelectColumn.Field("DomainUser_ID"));
            return query.EExecuteList<Int64>(Session).ToArray();
        }

        /// <summary>
        /// Inserts one relation row for each user ID and then raises the change event for the whole
        /// list; an empty list throws before anything is written.
        /// </summary>
        public void AddUsers(Int64 groupID, IList<Int64> userIDList) {
            if (userIDList.Count == 0) throw new Exception("未选择任何用户");
            foreach (var userID in userIDList) {
                Session.Insert(new DomainUserGroupRelation {
                    DomainUser_ID = userID,
                    DomainUserGroup_ID = groupID
                });
            }
            DomainUserUtil.RaiseDomainUsersGroupChangedEvent(userIDList);
        }

        public void RemoveUsers(Int64 groupID, IList<Int64> userIDList) {
            if (userIDList.Count == 0) throw new Exception("未选择任何用户");
            var domQuery = new DQDeleteDom(typeof(DomainUserGroupRelation));
            // Only relations between the listed users and this group are deleted; the users'
            // memberships in other groups stay.
            domQuery.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("DomainUser_ID"), userIDList.Select(item => DQExpression.ConstValue(item)).ToArray()));
            domQuery.Where.Conditions.Add(DQCondition.EQ("DomainUserGroup_ID", groupID));
            Session.ExecuteNonQuery(domQuery);
            DomainUserUtil.RaiseDomainUsersGroupChangedEvent(userIDList);
        }
    }
}
