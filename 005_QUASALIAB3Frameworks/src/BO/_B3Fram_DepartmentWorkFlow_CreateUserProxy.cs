/*
 * Child rows of a department workflow that list users, each with a User_ID and the user's name
 * joined from WpfUser. The collection class holds these rows as a list. The clustered index on
 * DepartmentWorkFlow_ID keeps each workflow's rows together.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DataDictionary;
	using Forks.EnterpriseServices.DomainObjects2;

	[Serializable]
	[DBIndex("IDX_B3Frameworks_DepartmentWorkFlow_CreateUserProxy_Clustered", "DepartmentWorkFlow_ID", false, 0)]
	[DBIndexType("IDX_B3Frameworks_DepartmentWorkFlow_CreateUserProxy_Clustered", IndexType.ClusteredIndex)]
	public class DepartmentWorkFlow_CreateUserProxy : Base
	{
		private Int64 mDepartmentWorkFlow_ID = 0L;

		public Int64 DepartmentWorkFlow_ID
		{
			get
			{
				return mDepartmentWorkFlow_ID;
			}
			set
			{
				mDepartmentWorkFlow_ID = value;
			}
		}

		/// <summary>
		/// Nullable in code but not null in the database, so it must be set before saving.
		/// </summary>
		private System.Int64? mUser_ID = null;

		/// <summary>
		/// 用户ID
		/// </summary>
		[DbColumn(AllowNull=false)]
		public System.Int64? User_ID
		{
			get
			{
				return mUser_ID;
			}
			set
			{
				mUser_ID = value;
			}
		}

		/// <summary>
		/// Read through User_ID joined to WpfUser.ID.
		/// </summary>
		private System.String mUser_Name= null;

		/// <summary>
		/// 用户
		/// </summary>
		[Join("User_ID","ID")]
		[ReferenceToAttribute(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
		public System.String User_Name
		{
			get
			{
				return mUser_Name;
			}
			set
			{
				mUser_Name = value;
			}
		}
	}
	
	/// <summary>
	/// DepartmentWorkFlow_CreateUserProxy列表实例类
	/// </summary>
	[Serializable]
	public class DepartmentWorkFlow_CreateUserProxyCollection : DmoCollection<DepartmentWorkFlow_CreateUserProxy>
	{
	}
}
