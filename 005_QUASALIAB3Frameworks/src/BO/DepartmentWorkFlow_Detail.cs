/*
 * Describes one state of a department workflow: its Sort value, its name, an optional category,
 * its approving users, and who may edit the bill while it is in this state. DepartmentWorkFlow
 * uses each row's ID as the state ID in its chain. Rows are clustered by DepartmentWorkFlow_ID,
 * and the nested formatter shows the Users collection as user names separated by spaces.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using System.Linq;
using FendaVan.WebControls2;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;

namespace QUASALIA.B3Frameworks.BO
{
	[DBIndex("IDX_B3Frameworks_DepartmentWorkFlow_Detail_Clustered", "DepartmentWorkFlow_ID", false, System.Data.SqlClient.SortOrder.Ascending)]
	[DBIndexType("IDX_B3Frameworks_DepartmentWorkFlow_Detail_Clustered", Forks.EnterpriseServices.DataDictionary.IndexType.Clustered)]
	[DFClass]
	[Serializable]
	public class DepartmentWorkFlow_Detail : Base
	{
		private long mSort;
		private long? mDepartmentWorkFlowStateCategory_ID;
		private string mDepartmentWorkFlowStateCategory_Name;
		private long mDepartmentWorkFlow_ID;
		private string mName;
		private bool mEnableEdit;
		private string mPartialEditFeatures;
		private NamedValue<进入工作流单据可编辑用户> mEditor;

		/// <summary>
		/// The parent's Details relation names Sort, and the state chain follows the order of that
		/// list; rows that leave Sort unset get the stored default 0.
		/// </summary>
		[DbColumn(DefaultValue = 0)]
		public long Sort
		{
			get { return mSort; }
			set { mSort = value; }
		}

		/// <summary>
		/// 分类ID
		/// </summary>
		[LogicName("分类")]
		public long? DepartmentWorkFlowStateCategory_ID
		{
			get { return mDepartmentWorkFlowStateCategory_ID; }
			set { mDepartmentWorkFlowStateCategory_ID = value; }
		}

		/// <summary>
		/// 分类名称
		/// </summary>
		[ReferenceTo(typeof(DepartmentWorkFlowStateCategory), "Name")]
		[Join("DepartmentWorkFlowStateCategory_ID", "ID")]
		public string DepartmentWorkFlowStateCategory_Name
		{
			get { return mDepartmentWorkFlowStateCategory_Name; }
			set { mDepartmentWorkFlowStateCategory_Name = value; }
		}

		public long DepartmentWorkFlow_ID
		{
			get { return mDepartmentWorkFlow_ID; }
			set { mDepartmentWorkFlow_ID = value; }
		}

		[LogicName("流程名称")]
		[DFNotEmpty]
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		/// <summary>
		/// Approvers are joined on DepartmentWorkFlow_Detail_ID and shown through
		/// UsersFormaterAtrribute as a list of names.
		/// </summary>
		[OneToMany(typeof(DepartmentWorkFlow_User), "ID")]
		[Join("ID", "DepartmentWorkFlow_Detail_ID")]
		[UsersFormaterAtrribute]
		[LogicName("审批人")]
		public DepartmentWorkFlow_UserCollection Users
		{
			get { return mUsers; }
		}

		private DepartmentWorkFlow_UserCollection mUsers = new();

		[LogicName("可以全部编辑")]
		[DbColumn(DefaultValue = false)]
		public bool EnableEdit
		{
			get { return mEnableEdit; }
			set { mEnableEdit = value; }
		}

		[LogicName("部分编辑特性")]
		[DbColumn(Length = 1024)]
		public string PartialEditFeatures
		{
			get { return mPartialEditFeatures; }
			set { mPartialEditFeatures = value; }
		}

		[LogicName("可编辑人")]
		[DbColumn(DefaultValue = 2)]
		public NamedValue<进入工作流单据可编辑用户> Editor
		{
			get { return mEditor; }
			set { mEditor = value; }
		}

		/// <summary>
		/// Serves both as the attribute placed on Users and as the formatter it yields: Create
		/// returns a new instance of this same class.
		/// </summary>
		class UsersFormaterAtrribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater
		{
			public string ToDisplay(object fieldValue)
			{
				// Joins each user's User_Name with single spaces, so users A and B show as "A B"
				// and an empty collection gives an empty string.
				var collection = fieldValue as DepartmentWorkFlow_UserCollection;
				return string.Join(" ", collection
					.Select(item => item.User_Name));
			}

			protected override IDFDisplayFormater Create()
			{
				return new UsersFormaterAtrribute();
			}
		}
	}

	[Serializable]
	public class DepartmentWorkFlow_DetailCollection : DmoCollection<DepartmentWorkFlow_Detail>
	{
	}
}
