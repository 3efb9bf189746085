/*
 * Tag entity that applies either to all bill types or to the types listed in DmoTypes, a child
 * collection of Tag_DmoType rows joined on Tag_ID.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DomainObjects2;

	[Serializable]
	[LogicName("标签")]
	public class Tag : DomainBaseInfo
	{
		/// <summary>
		/// Stored with a database default of false.
		/// </summary>
		private bool mApplyToAll = false;

		/// <summary>
		/// 应用于所有单据
		/// </summary>
		[LogicName("应用于所有单据")]
		[DbColumn(DefaultValue=false)]
		public bool ApplyToAll
		{
			get
			{
				return mApplyToAll;
			}
			set
			{
				mApplyToAll = value;
			}
		}

		/// <summary>
		/// Created with the object and exposed without a setter, so callers add and remove items
		/// instead of replacing it.
		/// </summary>
		private Tag_DmoTypeCollection mDmoTypes = new Tag_DmoTypeCollection();

		[Join("ID","Tag_ID")]
		[OneToMany(typeof(Tag_DmoType),"ID")]
		public Tag_DmoTypeCollection DmoTypes{
			get{return mDmoTypes;}
		}
	}
}
