/*
 * Defines the stored security model for user groups and the business logic over it. Group rows own
 * GroupRole rows, each holding a bit mask for one plugin and role group, and GroupUser rows link
 * users to groups. GroupBL writes these tables. After it changes roles, membership or deletes a
 * group, it clears the RoleCache of the affected cached users, and when it saves roles it also
 * clears the group's cached permission map. Permissions are read either per user, by OR-ing masks
 * across all of the user's groups, or per group through a cached dictionary keyed by plugin and
 * role group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using SqlDoms = Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Caching;

namespace FendaVan.WebPluginFramework.Security
{
    /// <summary>
    /// Shared base for role rows; Plugin and RoleGroup are declared key fields, and subclasses add
    /// the owner's ID as a further key.
    /// </summary>
    [Serializable]
    [KeyField("Plugin")]
    [KeyField("RoleGroup")]
    public class RoleBase
    {
        /// <summary>
        /// 授权对象属于哪个组件
        /// </summary>
        private string mPlugin;
        /// <summary>
        /// 权限属于哪一个类别(RoleGroup)
        /// </summary>
        private string mRoleGroup;
        /// <summary>
        /// 授权位
        /// </summary>
        private long mRoleBits;


        /// <summary>
        /// 授权对象属于哪个组件
        /// </summary>
        [DbColumn(DbType = SqlDbType.VarChar, Length = 200, AllowNull = false, Index = IndexType.Normal)]
        public string Plugin
        {
            get { return mPlugin; }
            set { mPlugin = value; }
        }

        /// <summary>
        /// 权限属于哪一个类别(RoleGroup)
        /// </summary>
        [DbColumn(DbType = SqlDbType.NVarChar, Length = 200, AllowNull = false, Index = IndexType.Normal)]
        public string RoleGroup
        {
            get { return mRoleGroup; }
            set { mRoleGroup = value; }
        }

        /// <summary>
        /// 授权位
        /// </summary>
        public long RoleBits
        {
            // Bit mask; GetPermission ORs these across a user's groups, so a bit set in any one
            // group is granted.
            get { return mRoleBits; }
            set { mRoleBits = value; }
        }

        /// <summary>
        /// Parameterless constructor for subclasses such as GroupRole.
        /// </summary>
        protected RoleBase() { }

        public RoleBase(string plugin, string roleGroup, long roleBits)
        {
            mPlugin = plugin;
            mRoleGroup = roleGroup;
            mRoleBits = roleBits;
        }
    }

    [Serializable]
    [MapToTable("Wpf_GroupRole")]
    [KeyField("Group_ID")]
    [DFClass]
    [BOClass]
    public class GroupRole : RoleBase
    {
        private long mGroup_ID;

        [DbColumn(Index = IndexType.Normal)]
        public long Group_ID
        {
            get { return mGroup_ID; }
            set { mGroup_ID = value; }
        }

        public GroupRole() { }

        /// <summary>
        /// roleBits arrives as an int and is widened to the long RoleBits.
        /// </summary>
        public GroupRole(long group_ID, string plugin, string roleGroup, int roleBits)
            : base(plugin, roleGroup, roleBits)
        {
            Group_ID = group_ID;
        }
    }

    [Serializable]
    [MapToTable("Wpf_GroupUser")]
    [DFClass]
    [KeyField("Group_ID")]
    [KeyField("User_ID")]
    [BOClass]
    public class GroupUser
    {
        private Int64 mUser_ID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 User_ID
        {
            get { return mUser_ID; }
            set { mUser_ID = value; }
        }
        private Int64 mGroup_ID;
        /// <summary>
        /// 用户组ID
        /// </summary>
        public Int64 Group_ID
        {
            get { return mGroup_ID; }
            set { mGroup_ID = value; }
        }
        private string m_User_Name;
        /// <summary>
        /// Read from WpfUser.Name by joining User_ID to its ID.
        /// </summary>
        [ReferenceTo(typeof(WpfUser), "Name")]
        [Join("User_ID", "ID")]
        public string User_Name
        {
            get { return m_User_Name; }
            set { m_User_Name = value; }
        }
        private string m_Group_Name;
        /// <summary>
        /// Read from Group.Name by joining Group_ID to its ID.
        /// </summary>
        [Join("Group_ID", "ID")]
        [ReferenceTo(typeof(Group), "Name")]
        public string Group_Name
        {
            get { return m_Group_Name; }
            set { m_Group_Name = value; }
        }

        public GroupUser()
        {
        }
    }

    public class GroupBL : BusinessClass, IGroupBL
    {
        public void Insert(Group group)
        {
            // Rejects a null or empty name before inserting.
            if (String.IsNullOrEmpty(group.Name)) throw new Exception("用户组的名称不能为空");
            Session.Insert(group);
        }

        public void SaveRoles(IUserGroup group)
        {
            // Replaces the whole role set: deletes every stored role row of the group, then adds
            // each entry of UserRoles with its Group_ID forced to this group.
            DQDeleteDom deleteRolesDQ = new DQDeleteDom(typeof(GroupRole));
            ((DQGroupCondition)deleteRolesDQ.Where).Conditions.Add(DQCondition.EQ("Group_ID", group.ID));
            Session.ExecuteNonQuery(deleteRolesDQ);
            // The foreach casts each item of the non-generic UserRoles list to GroupRole, so any
            // other item type throws InvalidCastException.
            foreach (GroupRole role in group.UserRoles)
            {
                role.Group_ID = group.ID;
                Session.AddNew(role);
            }

            // Looks up the group's members so that only their role caches are cleared, together
            // with the group's permission map.
            DQueryDom queryUserByGroupDom = new DQueryDom(new JoinAlias(typeof(GroupUser)));
            ((DQGroupCondition)queryUserByGroupDom.Where).Conditions.Add(DQCondition.EQ("Group_ID", group.ID));
            queryUserByGroupDom.Columns.Add(DQSelectColumn.Field("User_ID"));
            List<long> userids = queryUserByGroupDom.EExecuteList<long>(Session);
            ClearRoleCache(userids);
            ClearGroupPermissionCache(group.ID);
        }

        public void AddUsers(long groupID, IList<long> users)
        {
            // Adds one link row per user ID; only those users' role caches are cleared afterwards.
            foreach (var userID in users)
            {
                Session.AddNew(new GroupUser()
                {
                    Group_ID = groupID,
                    User_ID = userID
                });
            }
            ClearRoleCache(users);
        }

        public void RemoveUsers(Int64 groupID, IList<Int64> users)
        {
            // Deletes, in one statement, the links that match this group and any of the given user
            // IDs.
            DQDeleteDom delete = new DQDeleteDom(typeof(GroupUser));
            ((DQGroupCondition)delete.Where).Conditions.Add(DQCondition.EQ("Group_ID", groupID));
            IList<IDQExpression> exps = new List<IDQExpression>();
            foreach (long userID in users) exps.Add(DQExpression.Value(userID));
            ((DQGroupCondition)delete.Where).Conditions.Add(DQCondition.InList(DQExpression.Field("User_ID"), exps.ToArray()));
            Session.ExecuteNonQuery(delete);

            ClearRoleCache(users);
        }

        /// <summary>
        /// A null list clears the role cache of every cached user; otherwise it clears only users
        /// whose ID is in the list.
        /// </summary>
        private static void ClearRoleCache(IList<long> userIDs = null)
        {
            foreach (WpfUser user in Wpf.UsersCache.GetUsers())
            {
                if (userIDs == null || userIDs.Contains(user.ID))
                {
                    user.RoleCache = null;
                }
            }
        }

        public void Update(Group group)
        {
            if (String.IsNullOrEmpty(group.Name)) throw new Exception("用户组的名称不能为空");
            // Updates only Name and Remark, by ID; RoleSchema and child rows stay as they are.
            DQUpdateDom update = new DQUpdateDom(typeof(Group));
            update.Columns.Add(new DQUpdateColumn("Name", group.Name));
            update.Columns.Add(new DQUpdateColumn("Remark", group.Remark));
            ((DQGroupCondition)update.Where).Conditions.Add(DQCondition.EQ("ID", group.ID));
            Session.ExecuteNonQuery(update);
        }

        public void Delete(Int64 group_ID)
        {
            // A stub that carries only the ID is enough to queue the delete; every cached user's
            // role cache is then cleared, since membership is not looked up.
            Group group = new Group();
            group.ID = group_ID;
            Session.AddDelete(group);
            ClearRoleCache();
        }

        public Group Load(Int64 group_ID)
        {
            return (Group)Session.Load(new DmoIdentity(typeof(Group), group_ID));
        }

        public Int64 GetPermission(Plugin plugin, Int64 userID, string group)
        {
            // Joins GroupRole to GroupUser on Group_ID, keeps the rows for this user, plugin name
            // and role group, and ORs their RoleBits. Example: masks 5 (0101) and 3 (0011) from
            // two groups give 7 (0111); no matching row gives 0.
            JoinAlias groupRoleAlias = new JoinAlias(typeof(GroupRole));
            JoinAlias groupUserAlias = new JoinAlias(typeof(GroupUser));
            DQueryDom dq = new DQueryDom(groupRoleAlias);
            dq.From.AddJoin(SqlDoms.JoinType.Inner, new DQDmoSource(groupUserAlias), DQCondition.EQ(groupUserAlias, "Group_ID", groupRoleAlias, "Group_ID"));
            ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ(groupUserAlias, "User_ID", userID));
            ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ(groupRoleAlias, "Plugin", plugin.Name));
            ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ(groupRoleAlias, "RoleGroup", group));
            dq.Columns.Add(DQSelectColumn.Field("RoleBits"));
            long role = 0;
            using (IDQDataReader reader = Session.ExecuteReader(dq))
            {
                while (reader.Read())
                {
                    role |= (long)reader[0];
                }
            }
            return role;
        }

        private static string GetGroupPermisionCacheKey(long groupID)
        {
            // Example: group 42 gives "GroupPermision42"; ClearGroupPermissionCache builds the key
            // the same way so it removes the same entry.
            return "GroupPermision" + groupID;
        }

        /// <summary>
        /// 清空指定用户组的权限缓存
        /// </summary>
        /// <param name="groupID">The group ID.</param>
        public static void ClearGroupPermissionCache(long groupID)
        {
            CacheManager.Remove(GetGroupPermisionCacheKey(groupID));
        }

        public Int64 GetGroupPermission(Plugin plugin, long groupID, string group)
        {
            // Loaded once per group on a cache miss, this maps each (Plugin, RoleGroup) pair of
            // the group to its RoleBits; Dictionary.Add throws if two rows share a pair.
            Dictionary<Tuple<string,string>, long> groupRoles = CacheManager.GetOrSet(GetGroupPermisionCacheKey(groupID), unused =>
            {
                var dq = new DQueryDom(new JoinAlias(typeof(GroupRole)));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("Group_ID", groupID));
                dq.Columns.Add(DQSelectColumn.Field("Plugin"));
                dq.Columns.Add(DQSelectColumn.Field("RoleGroup"));
                dq.Columns.Add(DQSelectColumn.Field("RoleBits"));
                var roleList = new Dictionary<Tuple<string, string>, Int64>();
                using (var reader = Session.ExecuteReader(dq))
                {
                    while (reader.Read())
                    {
                        var pluginName = (string)reader[0];
                        var roleGroupName = (string)reader[1];
                        var roleBits = (long)reader[2];
                        roleList.Add(new Tuple<string, string>(pluginName, roleGroupName), roleBits);
                    }
                }
                return roleList;
            });

            var key = new Tuple<string, string>(plugin.Name, group);
            long value = 0;
            // A missing pair leaves value at 0, meaning no permission bits.
            groupRoles.TryGetValue(key, out value);

            return value;
        }
    }

    public class ThemeRoleCollection : DmoCollection<ThemeRole>
    {
    }

    [Serializable]
    [DFClass]
    [MapToTable("WPF_Group")]
    [KeyField("ID", KeyGenType.HighLowKeyGen)]
    [BOClass]
    [LogicName("用户组")]
    [DmoTypeID((ushort)4224, (byte)2)]
    public class Group : IUserGroup
    {
        private Int64 mID;
        /// <summary>
        /// 用户组ID
        /// </summary>
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }
        private string mName;
        /// <summary>
        /// 用户组名
        /// </summary>
        [DbColumn(Unique = true)]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        private string m_RoleSchema;

        /// <summary>
        /// Stored as non-null with "default" as the database default.
        /// </summary>
        [RoleSchemaDisplayFormater]
        [DbColumn(AllowNull = false, DefaultValue = "default")]
        public string RoleSchema
        {
            get { return m_RoleSchema; }
            set { m_RoleSchema = value; }
        }

        /// <summary>
        /// Exposes Roles as a non-generic list for IUserGroup; marked non-DMO so it is not mapped
        /// itself.
        /// </summary>
        [NonDmoProperty]
        public IList UserRoles
        {
            get { return Roles; }
        }

        private string mRemark;
        /// <summary>
        /// 用户组备注
        /// </summary>
        public string Remark
        {
            get { return mRemark; }
            set { mRemark = value; }
        }
        private GroupRoleCollection mRoles = new GroupRoleCollection();
        /// <summary>
        /// Child GroupRole rows, joined from this ID to their Group_ID.
        /// </summary>
        [Join("ID", "Group_ID")]
        [OneToMany(typeof(GroupRole), "RoleBits")]
        public GroupRoleCollection Roles
        {
            get { return mRoles; }
            set { mRoles = value; }
        }

        private GroupUserCollection mUsers = new GroupUserCollection();
        [OneToMany(typeof(GroupUser), "User_ID")]
        [Join("ID", "Group_ID")]
        public GroupUserCollection Users
        {
            get { return mUsers; }
            set { mUsers = value; }
        }
    }

    public class GroupRoleCollection : DmoCollection<GroupRole>
    {
    }

    public class GroupUserCollection : DmoCollection<GroupUser>
    {
    }
}
