/*
 * Records, for each domain user and bill type, which existing bill serves as the template for new
 * bills and which fields it uses. The pair DomainUser_ID and BillTypeID is the key.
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
	[KeyField("DomainUser_ID", default(KeyGenType))]
	[LogicName("板块用户单据新建模版")]
	[KeyField("BillTypeID", default(KeyGenType))]
	[DFClass]
	[BOClass]
	public class DomainUserNewBillTemplate
	{
		private Int64 mDomainUser_ID = 0L;

		/// <summary>
		/// Indexed on its own as well as being part of the composite key.
		/// </summary>
		[DbColumn(Index=IndexType.NonClusteredIndex)]
		public Int64 DomainUser_ID
		{
			get
			{
				return mDomainUser_ID;
			}
			set
			{
				mDomainUser_ID = value;
			}
		}

		private Int16 mBillTypeID;

		[LogicName("单据类型")]
		public Int16 BillTypeID
		{
			get
			{
				return mBillTypeID;
			}
			set
			{
				mBillTypeID = value;
			}
		}

		/// <summary>
		/// ID of the template bill; 0 until set.
		/// </summary>
		private Int64 mBillID = 0L;

		/// <summary>
		/// 模版单据号
		/// </summary>
		[LogicName("模版单据号")]
		public Int64 BillID
		{
			get
			{
				return mBillID;
			}
			set
			{
				mBillID = value;
			}
		}

		/// <summary>
		/// Up to 4000 characters; null until set.
		/// </summary>
		private System.String mFields= null;

		/// <summary>
		/// 所用用字段
		/// </summary>
		[LogicName("所用用字段")]
		[DbColumn(Length=4000)]
		public System.String Fields
		{
			get
			{
				return mFields;
			}
			set
			{
				mFields = value;
			}
		}
	}
	
}
