/*
 * Child rows of a department workflow that pair a bill type and a flow name with a partial edit
 * solution. The solution's name is read through a join on DmoPartialEditSolution_ID. The
 * collection class holds these rows, which are clustered on DepartmentWorkFlow_ID.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using QUASALIA.B3Frameworks.Attributes;
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DataDictionary;
	using Forks.EnterpriseServices.DomainObjects2;

	[Serializable]
	[DBIndex("IDX_B3Frameworks_DepartmentWorkFlow_EditSolution_Clustered", "DepartmentWorkFlow_ID", false, 0)]
	[DBIndexType("IDX_B3Frameworks_DepartmentWorkFlow_EditSolution_Clustered", IndexType.ClusteredIndex)]
	public class DepartmentWorkFlow_EditSolution : Base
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
		/// Bill type ID, formatted for display by B3DmoTypeIDFormater; 0 until set.
		/// </summary>
		private Int16 mBillType = 0;

		/// <summary>
		/// 单据类型
		/// </summary>
		[LogicName("单据类型")]
		[B3DmoTypeIDFormater]
		public Int16 BillType
		{
			get
			{
				return mBillType;
			}
			set
			{
				mBillType = value;
			}
		}

		private System.String mDetailName= null;

		/// <summary>
		/// 流程名
		/// </summary>
		[LogicName("流程名")]
		public System.String DetailName
		{
			get
			{
				return mDetailName;
			}
			set
			{
				mDetailName = value;
			}
		}

		/// <summary>
		/// ID of the DmoPartialEditSolution applied to this bill type and flow; 0 until set.
		/// </summary>
		private System.Int64 mDmoPartialEditSolution_ID = 0L;

		/// <summary>
		/// 部分编辑方案
		/// </summary>
		[LogicName("部分编辑方案")]
		public System.Int64 DmoPartialEditSolution_ID
		{
			get
			{
				return mDmoPartialEditSolution_ID;
			}
			set
			{
				mDmoPartialEditSolution_ID = value;
			}
		}

		private System.String mDmoPartialEditSolution_Name= null;

		/// <summary>
		/// Joins DmoPartialEditSolution_ID to the solution's ID and reads its Name.
		/// </summary>
		[ReferenceToAttribute(typeof(DmoPartialEditSolution), "Name")]
		[Join("DmoPartialEditSolution_ID","ID")]
		public System.String DmoPartialEditSolution_Name
		{
			get
			{
				return mDmoPartialEditSolution_Name;
			}
			set
			{
				mDmoPartialEditSolution_Name = value;
			}
		}
	}
	
	/// <summary>
	/// DepartmentWorkFlow_EditSolution列表实例类
	/// </summary>
	[Serializable]
	public class DepartmentWorkFlow_EditSolutionCollection : DmoCollection<DepartmentWorkFlow_EditSolution>
	{
	}
}
