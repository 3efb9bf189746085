/*
 * Links a tag to one document. The key is Tag_ID, DmoTypeID and DmoID, with AddTime and the tag's
 * name read through a join to Tag. The clustered index orders rows by document type and then
 * document ID, and Tag_ID has its own non-clustered index.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DataDictionary;
	using Forks.EnterpriseServices.DomainObjects2;
	using Forks.EnterpriseServices.DataForm;
	using FendaVan.WebPluginFramework;

	[Serializable]
	[KeyField("Tag_ID")]
	[KeyField("DmoTypeID")]
	[DBIndex("IDX_B3Frameworks_Tag_Rel_Dmo_Clustered", "DmoTypeID", false, 0)]
	[KeyField("DmoID")]
	[DBIndex("IDX_B3Frameworks_Tag_Rel_Dmo_Clustered", "DmoID", false, 0)]
	[DBIndexType("IDX_B3Frameworks_Tag_Rel_Dmo_Clustered", IndexType.ClusteredIndex)]
	[DFClass]
	[BOClass]
	public class Tag_Rel_Dmo
	{
		private Int64 mTag_ID = 0L;

		[DbColumn(Index=IndexType.NonClusteredIndex)]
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

		private Int16 mDmoTypeID = 0;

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

		private Int64 mDmoID = 0L;

		public Int64 DmoID
		{
			get
			{
				return mDmoID;
			}
			set
			{
				mDmoID = value;
			}
		}

		/// <summary>
		/// Not initialised, so it stays DateTime.MinValue unless set.
		/// </summary>
		private System.DateTime mAddTime;

		public System.DateTime AddTime
		{
			get
			{
				return mAddTime;
			}
			set
			{
				mAddTime = value;
			}
		}

		private System.String mTag_Name= null;

		/// <summary>
		/// Joins Tag_ID to Tag.ID and reads the tag's Name.
		/// </summary>
		[Join("Tag_ID","ID")]
		[ReferenceToAttribute(typeof(Tag), "Name")]
		public System.String Tag_Name
		{
			get
			{
				return mTag_Name;
			}
			set
			{
				mTag_Name = value;
			}
		}
	}
	
}
