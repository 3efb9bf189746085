/*
 * Holds a tag-names string for one document, keyed by the pair of DmoTypeID and DmoID.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DomainObjects2;
	using Forks.EnterpriseServices.DataForm;
	using FendaVan.WebPluginFramework;

	[Serializable]
	[KeyField("DmoTypeID", default(KeyGenType))]
	[KeyField("DmoID", default(KeyGenType))]
	[DFClass]
	[BOClass]
	public class Dmo_TagNames
	{
		/// <summary>
		/// Together with DmoID forms the composite key; 0 until set.
		/// </summary>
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
		/// Required in the database and limited to 1000 characters.
		/// </summary>
		private System.String mNames = null;

		/// <summary>
		/// 标签
		/// </summary>
		[LogicName("标签")]
		[DbColumn(AllowNull=false,Length=1000)]
		public System.String Names
		{
			get
			{
				return mNames;
			}
			set
			{
				mNames = value;
			}
		}
	}
	
}
