/*
 * Defines a stored detail record that holds a name and a large text body, linked to its parent by
 * ContentTemplate_ID, along with a typed collection class for these records.
 */
using System;
using System.Data;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
namespace QUASALIA.B3Frameworks.BO
{
	[Serializable]
	[DFClass]
	[LogicName("内容模板明细")]
	public class ContentTemplate_Detail : Base
	{
		public long ContentTemplate_ID
		{
			get { return mContentTemplate_ID; }
			set { mContentTemplate_ID = value; }
		}
		[LogicName("名称")]
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		[LogicName("内容")]
		[DbColumn(DbType = SqlDbType.NText)]
		public string Text
		{
			get { return mText; }
			set { mText = value; }
		}

		private long mContentTemplate_ID;
		private string mName;
		private string mText;
	}

	[Serializable]
	public class ContentTemplate_DetailCollection : DmoCollection<ContentTemplate_Detail>
	{
	}
}
