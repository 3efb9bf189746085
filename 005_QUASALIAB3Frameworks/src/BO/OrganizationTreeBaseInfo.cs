/*
 * Abstract tree base that adds an organization link. Only Organization_ID is stored;
 * Organization_Name and Organization_Depth are read by joining Organization_ID to Organization.
 * Organization_TreeName combines the two for display, and the Organization_ID edit control names
 * it as its display field.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
	[Serializable]
	public abstract class OrganizationTreeBaseInfo : DomainTreeBaseInfo, IOrganizationLimit
	{
		private long mOrganization_ID;
		private string mOrganization_Name;
		private int? mOrganization_Depth;

		/// <summary>
		/// Defaults to 0 and is indexed ascending; it is edited through a reference-object control
		/// that shows Organization_TreeName and carries the NullAsZero feature.
		/// </summary>
		[DbColumn(Index = IndexType.Ascending, DefaultValue = 0)]
		[DFExtProperty("DisplayField", "Organization_TreeName")]
		[DFExtProperty("WebControlFeatures", new string[] { "NullAsZero" })]
		[DFExtProperty("WebControlType", FendaVan.WebControls2.DFEditControl.ReferObject)]
		[DFDataKind("授权权限树")]
		[LogicName("权限树")]
		public long Organization_ID
		{
			get { return mOrganization_ID; }
			set { mOrganization_ID = value; }
		}

		/// <summary>
		/// 权限树
		/// </summary>
		[ReferenceTo(typeof(Organization), "Name")]
		[Join("Organization_ID", "ID")]
		public string Organization_Name
		{
			get { return mOrganization_Name; }
			set { mOrganization_Name = value; }
		}

		/// <summary>
		/// 权限树
		/// </summary>
		[ReferenceTo(typeof(Organization), "Depth")]
		[Join("Organization_ID", "ID")]
		public int? Organization_Depth
		{
			get { return mOrganization_Depth; }
			set { mOrganization_Depth = value; }
		}

		[NonDmoProperty]
		public string Organization_TreeName
		{
			// Not stored (NonDmoProperty) and computed on each read: TreeUtil's prefix for
			// Organization_Depth, which may be null, followed by Organization_Name.
			get { return TreeUtil.GetTreePrefix(Organization_Depth) + Organization_Name; }
		}
	}
}
