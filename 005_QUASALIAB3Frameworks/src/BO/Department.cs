/*
 * Department is an organization-tree record with a unique, non-null code, and it shows its
 * parent's name by joining ParentID to another department's ID.
 */
using System;
using System.Data;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Caching;

namespace QUASALIA.B3Frameworks.BO
{
	[Serializable]
	[DFClass]
	[LogicName("部门")]
	[DFCDataKind("部门", Property = "ParentID")]
	[DmoTypeID(128, 7)]
	public class Department : OrganizationTreeBaseInfo, IWithCodeBaseInfo
	{
		private string mParentName;
		private string mCode;

		/// <summary>
		/// ParentName is not a column of its own; it is filled from the Name of the Department
		/// whose ID equals this row's ParentID.
		/// </summary>
		[Join("ParentID", "ID")]
		[ReferenceTo(typeof(Department), "Name")]
		public override string ParentName
		{
			get { return mParentName; }
			set { mParentName = value; }
		}

		[LogicName("编码")]
		[DbColumn(AllowNull = false, DefaultValue = "", Unique = true, DbType = SqlDbType.NVarChar)]
		public string Code
		{
			get { return mCode; }
			set { mCode = value; }
		}
	}
}
