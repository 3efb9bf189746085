/*
 * Shared framework types. SubSystemMatchAttribute makes a class apply to one subsystem, or to
 * every subsystem but one, by comparing against Wpf.SubSystem. UserDomain is a persisted domain
 * record keyed by Domain. UserManageController is a replaceable singleton whose virtual hooks let
 * a subsystem narrow user queries and check user edits; the default hooks have empty bodies.
 * UserPasswordHistory stores a fixed-size password value for each history row, linked to a user
 * ID.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Json;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
	#region SubSystemMatch

	/// <summary>
	/// 匹配已选子系统的Attribute，可用来决定此类在运行时是否可用。
	/// 如果构造函数的参数为空串, Match总是返回true.
	/// 如果构造函数的参数以'!'开头，相当于'not binding'
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class SubSystemMatchAttribute : Attribute
    {
        /// <summary>
        /// 指定子系统
        /// </summary>
        /// <param name="expresion">子系统表达式</param>
        public SubSystemMatchAttribute(string expresion)
        {
            mExpression = expresion;
        }

        /// <summary>
        /// 匹配子系统
        /// </summary>
        /// <param name="system">被匹配的系统名，为空串的话，Match总是返回true</param>
        public bool Match(string system)
        {
            // Null or empty matches everything. "!Sales" matches any system except "Sales", and
            // "Sales" matches only "Sales". The comparison uses string equality, so it is
            // case-sensitive.
            if (string.IsNullOrEmpty(mExpression))
            {
                return true;
            }
            else if (mExpression.StartsWith("!"))
            {
                // A bare "!" leaves an empty name, which then matches any non-empty system.
                return mExpression.Substring(1) != system;
            }
            else
                return mExpression == system;
        }

        /// <summary>
        /// 匹配子系统属性
        /// </summary>
        /// <param name="type">被匹配的类</param>
        /// <returns>是否匹配</returns>
        public static bool Match(Type type)
        {
            SubSystemMatchAttribute attribute = type.EGetNullableAttribute<SubSystemMatchAttribute>();

            // 如果没有指定子系统，总是返回true
            if (attribute == null)
            {
                // A class without the attribute is always treated as matching.
                return true;
            }
            else
                return attribute.Match(Wpf.SubSystem);
        }

        private string mExpression;
	}

	#endregion

	#region UserDomain

	/// <summary>
	/// 用户域,对应<see cref="DomainController"/>
	/// 域信息包含<see cref="Domain"/>和<see cref="Name"/>
	/// </summary>
	[KeyField("Domain")]
	[DFClass, Serializable, BOClass]
	public class UserDomain
	{
		/// <summary>
		/// 域
		/// </summary>
		[DbColumn(AllowNull = false)]
		public string Domain
		{
			// Key field and non-null, so each domain has exactly one record.
			get; set;
		}

		/// <summary>
		/// 域名称
		/// </summary>
		[LogicName("名称")]
		public string Name
		{
			get; set;
		}
	}

	#endregion

	#region UserManageController
	/// <summary>
	/// 用户管理控制,<see cref="Current"/>访问端口, 执行权限检查
	/// </summary>
	public class UserManageController
    {
        /// <summary>
        /// 默认的框架用户管理
        /// </summary>
        private static UserManageController mCurrent = new UserManageController();

        /// <summary>
        /// 访问端口
        /// </summary>
        public static UserManageController Current
        {
            // Returns the default instance until SetFrameworksUserManageController replaces it.
            get { return mCurrent; }
        }

        /// <summary>
        /// 在查询用户列表前，用此方法加附加条件，子系统可以重写此方法，来控制查询的可见性
        /// </summary>
        /// <param name="query">用户查询条件</param>
        /// <param name="currentUser">当前用户</param>
        public virtual void AddUserListConditions(WpfUser currentUser, DQueryDom query)
        {
        }

        /// <summary>
        /// 获取用户列表之前校验是否可以修改(编辑)用户
        /// </summary>
        /// <param name="currentUser">当前用户</param>
        /// <param name="userID">被修改的用户ID</param>
        public virtual void CheckUserEditPermission(WpfUser currentUser, long userID)
        {
        }

        /// <summary>
        /// 重写默认的框架用户管理
        /// </summary>
        public static void SetFrameworksUserManageController(UserManageController controller)
        {
            // Not checked for null. Passing null makes Current return null for every caller after
            // that.
            mCurrent = controller;
        }
    }

    #endregion

    #region UserPasswordHistory

    /// <summary>
    /// 用户密码的历史记录
    /// </summary>
    [BOClass]
    [MapToTable("WPF_UserPasswordHistory")]
    [KeyField("ID", KeyGenType.IDENTITY)]
    [DBIndex("IDX_UserPasswordHistory_Clustered", "User_ID", false, 0)]
    [DBIndexType("IDX_UserPasswordHistory_Clustered", IndexType.Clustered)]
    public class UserPasswordHistory
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// A fixed 16-byte binary value, not text.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.Binary, Length = 16)]
        public byte[] Password { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long User_ID { get; set; }
    }
    #endregion
}
