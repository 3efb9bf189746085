/*
 * Exported business method that looks up a UserAddressBook record by the "Name" argument. It
 * returns the record's name, mobile and job as a JSON string under "Result", or an empty string
 * when nothing matches. The private UserAddressBookInfo class is only the shape handed to
 * JavaScriptSerializer, which keeps other address book fields out of the output.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Collections;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

using Quasalia.MainSystem.BO;

namespace Quasalia.MainSystem.Auth
{
	/// <summary>
	/// 当前登录人信息
	/// </summary>
	[FendaVan.WebPluginFramework.BLExport]
	public sealed class GetUserAddressBookInfo : IBLMethod
	{
		IEnumerable<IBLValidator> mValidators = new IBLValidator[0];

		private class UserAddressBookInfo
		{
			public string Name
			{
				get { return mName; }
				set { mName = value; }
			}

			public string Mobile
			{
				get { return mMobile; }
				set { mMobile = value; }
			}

			public string Job
			{
				get { return mJob; }
				set { mJob = value; }
			}

			#region 私有字段

			private string mName;
			private string mMobile;
			private string mJob;
			#endregion
		}

		public void Execute(IBMContext context, DomainSpace space)
		{
			#region 取数据库里的对象
			var name = space.As<string>("Name");
			var qo = new DmoQuery(typeof(UserAddressBook));
			qo.Where.Conditions.Add(DQCondition.EQ("Name", name));

			// ExecuteScalar yields a single object or null, so even when a name is duplicated only
			// one record is returned.
			UserAddressBook ret = (UserAddressBook)context.Session.ExecuteScalar(qo);
			#endregion
			if (ret != null)
			{
			    UserAddressBookInfo info = new UserAddressBookInfo();
			    info.Name = ret.Name;
			    info.Mobile = ret.Mobile;
			    info.Job = ret.Job;

			    space.Add("Result", new JavaScriptSerializer().Serialize(info));
			}
			else
			{
			    // Callers tell "not found" apart by this empty string; the "Result" key is always
			    // present.
			    space.Add("Result", string.Empty);
			}
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return mValidators; }
		}

	}
}
