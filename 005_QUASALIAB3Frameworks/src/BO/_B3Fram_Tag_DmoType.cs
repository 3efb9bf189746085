/*
 * Child rows of a Tag, each naming one bill type with a remark. Tag.DmoTypes joins them on Tag_ID,
 * and the collection class holds them. Rows are clustered on Tag_ID.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DataDictionary;
	using Forks.EnterpriseServices.DomainObjects2;
	using Forks.EnterpriseServices.DataForm;

	[Serializable]
	[DBIndex("IDX_B3Frameworks_Tag_DmoType_Clustered", "Tag_ID", false, 0)]
	[DBIndexType("IDX_B3Frameworks_Tag_DmoType_Clustered", IndexType.ClusteredIndex)]
	public class Tag_DmoType : Base
	{
		private Int64 mTag_ID = 0L;

		public Int64 Tag_ID
		{
			get
			{
				return mTag_ID;
			}
			set
			{
				mTag_ID = value;
			}
		}

		/// <summary>
		/// Bill type ID, formatted for display by DmoTypeIDFormat; 0 until set.
		/// </summary>
		private Int16 mDmoTypeID = 0;

		/// <summary>
		/// 单据类型
		/// </summary>
		[LogicName("单据类型")]
		[DmoTypeIDFormat]
		public Int16 DmoTypeID
		{
			get
			{
				return mDmoTypeID;
			}
			set
			{
				mDmoTypeID = value;
			}
		}

		/// <summary>
		/// Optional free-text remark; null until set.
		/// </summary>
		private System.String mRemark= null;

		/// <summary>
		/// 备注
		/// </summary>
		[LogicName("备注")]
		public System.String Remark
		{
			get
			{
				return mRemark;
			}
			set
			{
				mRemark = value;
			}
		}
	}
	
	/// <summary>
	/// Tag_DmoType列表实例类
	/// </summary>
	[Serializable]
	public class Tag_DmoTypeCollection : DmoCollection<Tag_DmoType>
	{
	}
}
