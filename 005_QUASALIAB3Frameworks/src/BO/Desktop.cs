/*
 * Holds a desktop record tied to a user and a domain, with a nullable MaxIndex that stays null
 * until it is set.
 */
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
	public class Desktop : Base
	{
		private long mUser_ID;
		private long mDomain_ID;
		private long? mMaxIndex;

		public long User_ID
		{
			get { return mUser_ID; }
			set { mUser_ID = value; }
		}

		public long Domain_ID
		{
			get { return mDomain_ID; }
			set { mDomain_ID = value; }
		}

		public long? MaxIndex
		{
			get { return mMaxIndex; }
			set { mMaxIndex = value; }
		}

	}
}
