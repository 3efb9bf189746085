/*
 * Makes WpfUser a persisted domain object in WPF_User, with table-generated keys and a system DMO
 * type ID, that also serves as its own IPrincipal and IIdentity and decides role membership.
 * IsInRole has three routes. A role with exactly three dots is sent as a remote call to the host
 * named by its first segment. A "System.RoleSchema." role is compared with RoleSchema. Any other
 * role is parsed into plugin, host and group, turned into permission bits by IRoleBL or by a
 * function registered for the user's schema or for "*", and masked with the role's BitMask. Role
 * users are named role schema plus a zero-padded ID, which RoleID parses back.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;
using Forks.EnterpriseServices.DomainObjects2;

using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;
using System.Linq;
using FendaVan.WebPluginFramework.Security;
using FendaVan.WebPluginFramework.Profiles;
using ExceptionUtil = Forks.Utils.ExceptionUtil;
using Quasalia.Dbo;
using Forks.Utils.Collections;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.WebPluginFramework
{
    [DmoTypeID(SystemDmoTypeIDOffset.Base, SystemDmoTypeIDOffset.WpfUser)]
    [KeyField("ID", KeyGenType.Table)]
    [MapToTable("WPF_User")]
    [DFClass]
    [BOClass]
    [LogicName("用户帐号")]
    public sealed partial class WpfUser : IPrincipal, IIdentity
    {
        /// <summary>
        /// A fixed tag value, unlike mUserTag, which each instance draws anew from Guid.NewGuid().
        /// </summary>
        public static readonly Guid InternalUserTag = new Guid("f5b187474eee4898be995732c0afc08a");

        #region 自定义属性与方法
        /// <summary>
        /// 获得或设置数据表的主键。
        /// </summary>
        private long mID;
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }

        /// <summary>
        /// New users start in the "default" schema; only users with another schema can read RoleID
        /// or be built from a role ID.
        /// </summary>
        private string mRoleSchema = "default";
        [DFPrompt("用户类型")]
        [RoleSchemaDisplayFormater]
        [DbColumn(AllowNull = false, Length = 10, DefaultValue = "default")]
        public string RoleSchema
        {
            get { return mRoleSchema; }
            set { mRoleSchema = value; }
        }

        string mDomain = string.Empty;
        [DbColumn(AllowNull = false, DefaultValue = "")]
        [LogicName("所在域")]
        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }

        /// <summary>
        /// RoleCache is keyed by plugin and role group with long values, and ProfileCache is keyed
        /// by plugin; ClearRoleCache drops RoleCache by setting it to null.
        /// </summary>
        internal IOnLoadObjectCache<Tuple<Plugin, string>, long> RoleCache;
        internal IOnLoadObjectCache<Plugin, UserProfileBase> ProfileCache;

        Guid mUserTag = Guid.NewGuid();

        public WpfUser()
        {
        }
        /// <summary>
        /// Sets only name and password, so RoleSchema stays "default" and Domain stays empty.
        /// </summary>
        public WpfUser(string name, byte[] password)
        {
            this.Name = name;
            this.Password = password;
        }
        /// <summary>
        /// The name is built first, so a "default" schema or a roleID of 0 or less fails
        /// GetRoleUserName's assertions before any field is set.
        /// </summary>
        public WpfUser(string roleSchema, long roleID, byte[] password)
        {
            this.Name = GetRoleUserName(roleSchema, roleID);
            this.mRoleSchema = roleSchema;
            this.Password = password;
        }

        /// <summary>
        /// For example, roleSchema "shop" with id 7 gives "shop007"; ids above 999 keep all their
        /// digits, so 1234 gives "shop1234".
        /// </summary>
        public static string GetRoleUserName(string roleSchema, long id)
        {
            PCheck.Assert(roleSchema != "default", "roleSchema为'{0}'的用户不能使用roleID", roleSchema);
            PCheck.Assert(id > 0);

            return roleSchema + id.ToString("000");
        }

        /// <summary>
        /// Never persisted or shown on forms; it is computed from Name on every read.
        /// </summary>
        [NonDmoProperty]
        [NonDFXamlProperty]
        [NonDFProperty]
        public long RoleID
        {
            get
            {
                PCheck.Assert(this.RoleSchema != "default", "只有RoleSchema不是'default'的WPFUser才能读取RoleID");
                PCheck.Assert(this.Name.StartsWith(RoleSchema), "用户名'{0}'不符合RoleSchema '{1}'的命名规则", this.Name, this.RoleSchema);
                
                // Reverses GetRoleUserName: "shop007" under schema "shop" yields 7. A name equal
                // to the schema, or one with non-digits after it, throws FormatException, which is
                // rewrapped as ApplicationException; a suffix too large for long throws
                // OverflowException, which passes through unwrapped.
                try
                {
                    return long.Parse(this.Name.Substring(RoleSchema.Length));
                }
                catch (FormatException ex)
                {
                    throw new ApplicationException(string.Format("用户名'{0}不符合RoleSchema '{1}'的命名规则", this.Name, this.RoleSchema), ex);
                }
            }
        }

        /// <summary>
        /// Ordinal and case-insensitive, so "System" and "SYSTEM" both match the system account.
        /// </summary>
        bool UserNameEqual(string expected)
        {
            return StringComparer.OrdinalIgnoreCase.Equals(this.Name, expected);
        }
        [NonDmoProperty]
        public bool IsSystem
        {
            get { return UserNameEqual(SystemAccountName); }
        }
        public const string UserAdminAccountName = "userAdmin";
        [NonDmoProperty]
        public bool IsUserAdmin
        {
            get { return UserNameEqual(UserAdminAccountName); }
        }
        public const string SystemAccountName = "system";
        public const string InternalAccountName = "internal";
        [NonDmoProperty]
        public bool IsInternal
        {
            get { return UserNameEqual(InternalAccountName); }
        }

        /// <summary>
        /// Always true for any WpfUser instance.
        /// </summary>
        bool IIdentity.IsAuthenticated
        {
            get { return true; }
        }

        string IIdentity.AuthenticationType
        {
            get { return "FendaVan/Users"; }
        }

        public bool IsInRole(string role)
        {
            string host, group;
            // Exactly three dots marks a remote role. For "Host.A.B.C" the command is
            // "/Host/Wpf/Users/IsInRole" with "A.B.C" placed in Role, and the answer is read back
            // as a bool from the space's Result entry after the call.
            if (StringUtil.CountChar(role, '.') == 3)
            {
                int i = role.IndexOf('.');
                string command = String.Format("/{0}/Wpf/Users/IsInRole", role.Substring(0, i));
                DomainSpace space = new DomainSpace();
                space.Add("Role", role.Substring(i + 1));
                RemoteBL.Call(command, space);

                return space.As<bool>("Result");
            }
            else
            {
                // Local checks need the license loaded first; remote roles return before reaching
                // this check.
                if(WebPluginFramework.License.LicenseMan.FolderControl == null)
                    throw new Exception("Please init license first");
                
                // Exact, case-sensitive comparison: with RoleSchema "shop", only
                // "System.RoleSchema.shop" returns true.
                if (role.StartsWith("System.RoleSchema."))
                {
                    return "System.RoleSchema." + RoleSchema == role;
                }
                else
                {
                    Plugin plugin;
                    // ParseRole fills plugin, host and group. Host, not group, is passed as the
                    // first argument of the permission function, and GetPermissionSet forwards it
                    // to IRoleBL.Get as the role group.
                    Plugin.ParseRole(role, out plugin, out host, out group);

                    long permissions;
                    Func<string, WpfUser, Plugin, long> getPermissionSetFunc = GetPermissionSet;
                    // A function registered for this exact schema wins over one registered under
                    // "*"; if neither exists, IRoleBL supplies the bits.
                    if (mCustomGetPermissionSetFuncDic.ContainsKey(this.RoleSchema))
                    {
                        getPermissionSetFunc = mCustomGetPermissionSetFuncDic[this.RoleSchema];
                    }
                    else if (mCustomGetPermissionSetFuncDic.ContainsKey("*"))
                    {
                        getPermissionSetFunc = mCustomGetPermissionSetFuncDic["*"];
                    }

                    permissions = getPermissionSetFunc(host, this, plugin);
                    // Any shared bit grants the role: bits 0b0110 with mask 0b0100 give true,
                    // while mask 0b1000 gives false.
                    return (permissions & PluginManager.Current.ResolveRole(role).BitMask) != 0;
                }
            }
        }

        /// <summary>
        /// Static registry shared by every WpfUser, keyed by role schema, with "*" as the fallback
        /// key.
        /// </summary>
        static Dictionary<string, Func<string, WpfUser, Plugin, long>> mCustomGetPermissionSetFuncDic
            = new Dictionary<string, Func<string, WpfUser, Plugin, long>>();
        /// <summary>
        /// True when the schema has its own function or a "*" fallback exists, so once "*" is
        /// registered every schema answers true.
        /// </summary>
        public static bool RoleSchemaIsCustomPermissionSet(string roleSchema)
        {
            return mCustomGetPermissionSetFuncDic.ContainsKey(roleSchema) || mCustomGetPermissionSetFuncDic.ContainsKey("*");
        }

        [NonDmoProperty]
        public bool IsMobileUser
        {
            get { return string.IsNullOrEmpty(this.LoignPage); }
        }

        /// <summary>
        /// Default permission source, which makes one IRoleBL.Get call through BIFactory per check.
        /// </summary>
        static long GetPermissionSet(string group, WpfUser user, Plugin plugin)
        {
            var roleBl = BIFactory.Create<IRoleBL>();
            return roleBl.Get(plugin, user, group);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a key that is already present, so each
        /// schema, and "*" by default, can be registered only once.
        /// </summary>
        public static void RegisterCustomGetPermissionSetFunc(Func<string, WpfUser, Plugin, long> func, string roleSchema = "*")
        {
            mCustomGetPermissionSetFuncDic.Add(roleSchema, func);
        }


        #endregion

        #region IIdentity Members

        IIdentity IPrincipal.Identity
        {
            get { return this; }
        }

        /// <summary>
        /// Every role must pass. The loop stops at the first failure, and an empty list returns
        /// true.
        /// </summary>
        internal static bool IsInRoles(System.Security.Principal.IPrincipal User, IList<string> roles)
        {
            foreach (var role in roles)
            {
                if (!User.IsInRole(role)) return false;
            }
            return true;
        }

        /// <summary>
        /// A null list clears the cache of every user in Wpf.UsersCache; otherwise only users whose
        /// IDs are listed are cleared, so an empty list clears none.
        /// </summary>
        public static void ClearRoleCache(IList<long> userIDs = null)
        {
            foreach (var item in Wpf.UsersCache.GetUsers())
            {
                if (userIDs == null || userIDs.Contains(item.ID))
                {
                    item.RoleCache = null;
                }
            }
        }

        /// <summary>
        /// Clears the given user's cache directly, whether or not that user is held in
        /// Wpf.UsersCache.
        /// </summary>
        public static void ClearRoleCache(WpfUser user)
        {
            user.RoleCache = null;
        }

        #endregion

    }

    /// <summary>
    /// The attribute on RoleSchema that supplies RoleSchemaDisplayFormater to data forms.
    /// </summary>
    public sealed class RoleSchemaDisplayFormaterAttribute : DFFormatterFactoryAttribute
    {
        protected override IDFDisplayFormater Create()
        {
            return new RoleSchemaDisplayFormater();
        }
    }
    sealed class RoleSchemaDisplayFormater : IDFDisplayFormater
    {
        /// <summary>
        /// Shows the configured display name; an unknown schema such as "shop" is shown as
        /// "shop(未定义的)".
        /// </summary>
        public string ToDisplay(object value)
        {
            string roleSchema = (string)value;
            if (Wpf.Settings.RoleSchemas.Contains(roleSchema))
            {
                return Wpf.Settings.RoleSchemas[roleSchema].DisplayName;
            }
            else
            {
                return roleSchema + "(未定义的)";
            }
        }
    }
    /// <summary>
    /// Static shortcuts to the license module's root menu and expired-info text; ExpiredInfo reads
    /// through LicenseMan.FolderControl, so it needs the license to be initialized first.
    /// </summary>
    public class WpfUtil
    {
        public static FendaVan.WebPluginFramework.Plugins.PluginMenu RootMenu
        {
            get { return FendaVan.WebPluginFramework.License.UrlMapper.RootMenu; }
        }

        public static string ExpiredInfo
        {
            get { return FendaVan.WebPluginFramework.License.LicenseMan.FolderControl.ExpiredInfo; }
        }
    }
}
