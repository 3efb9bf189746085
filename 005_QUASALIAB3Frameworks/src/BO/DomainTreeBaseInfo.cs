/*
 * Abstract tree base that adds a domain ID; the ID is nullable in code but declared as a non-null
 * column in the database.
 */
using System;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
	[Serializable]
	public abstract class DomainTreeBaseInfo : TreeBaseInfo, IWithinDomain
	{
		private long? mDomain_ID;

		[DbColumn(AllowNull = false)]
		[LogicName("板块ID")]
		public long? Domain_ID
		{
			get { return mDomain_ID; }
			set { mDomain_ID = value; }
		}

	}
}
