/*
 * Links a department workflow to one bill type code per row. A clustered ascending index on
 * DepartmentWorkFlow_ID keeps each workflow's rows together, and the collection class holds them
 * as the workflow's BillTypes.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Attributes;

namespace QUASALIA.B3Frameworks.BO
{
	[DBIndex("IDX_B3Frameworks_DepartmentWorkFlow_BillType_Clustered", "DepartmentWorkFlow_ID", false, System.Data.SqlClient.SortOrder.Ascending)]
	[DBIndexType("IDX_B3Frameworks_DepartmentWorkFlow_BillType_Clustered", Forks.EnterpriseServices.DataDictionary.IndexType.Clustered)]
	[DFClass]
	[Serializable]
	public class DepartmentWorkFlow_BillType : Base
	{
		private long mDepartmentWorkFlow_ID;
		private short mBillType;

		public long DepartmentWorkFlow_ID
		{
			get { return mDepartmentWorkFlow_ID; }
			set { mDepartmentWorkFlow_ID = value; }
		}

		[LogicName("单据类型")]
		[B3DmoTypeIDFormater]
		public short BillType
		{
			get { return mBillType; }
			set { mBillType = value; }
		}
	}

	[Serializable]
	public class DepartmentWorkFlow_BillTypeCollection : DmoCollection<DepartmentWorkFlow_BillType>
	{
	}
}
