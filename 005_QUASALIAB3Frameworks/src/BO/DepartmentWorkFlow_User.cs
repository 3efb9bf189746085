/*
 * Makes a user an approver of one workflow state. Each row stores the state's
 * DepartmentWorkFlow_Detail_ID and a User_ID, and User_Name is read from WpfUser through the
 * User_ID join. Rows are clustered by state ID, and the collection adds RemoveByUserID to drop a
 * user's rows.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using System.Linq;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
	[DBIndexType("IDX_B3Frameworks_DepartmentWorkFlow_User_Clustered", Forks.EnterpriseServices.DataDictionary.IndexType.Clustered)]
	[DFClass]
	[DBIndex("IDX_B3Frameworks_DepartmentWorkFlow_User_Clustered", "DepartmentWorkFlow_Detail_ID", false, System.Data.SqlClient.SortOrder.Ascending)]
	[Serializable]
	public class DepartmentWorkFlow_User : Base
	{
		private long mDepartmentWorkFlow_Detail_ID;
		private long mUser_ID;
		private string mUser_Name;

		public long DepartmentWorkFlow_Detail_ID
		{
			get { return mDepartmentWorkFlow_Detail_ID; }
			set { mDepartmentWorkFlow_Detail_ID = value; }
		}

		public long User_ID
		{
			get { return mUser_ID; }
			set { mUser_ID = value; }
		}

		[ReferenceTo(typeof(WpfUser), "Name")]
		[Join("User_ID", "ID")]
		public string User_Name
		{
			get { return mUser_Name; }
			set { mUser_Name = value; }
		}

	}

	[Serializable]
	public class DepartmentWorkFlow_UserCollection : DmoCollection<DepartmentWorkFlow_User>
	{
		public void RemoveByUserID(long userID)
		{
			// ToList copies the matches first, so Remove does not change the collection while it
			// is being enumerated; every row with that User_ID is removed, and if none match
			// nothing happens.
			foreach (var item in this.Where(item => item.User_ID == userID).ToList())
			{
				Remove(item);
			}
		}
	}
}
