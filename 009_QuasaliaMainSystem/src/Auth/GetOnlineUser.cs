/*
 * Exported business method that returns the logged-in users as copies. It takes the users held by
 * Global.EasyAuth, copies every DMO field except Password and UserTag into new WpfUser objects,
 * and stores the array under "result".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

using Forks.Utils.Collections;

namespace Quasalia.MainSystem.Auth
{
	/// <summary>
	/// 当前登录人列表
	/// </summary>
	[FendaVan.WebPluginFramework.BLExport]
	public sealed class GetOnlineUser : IBLMethod
	{
		IEnumerable<IBLValidator> mValidators = new IBLValidator[0];

		static void CopyFields<TDmo>(TDmo source, TDmo target, params string[] excludeFields)
		{
			// The field list comes from DmoInfo metadata, so members outside it keep their default
			// values in the copy.
			var info = DmoInfo.Get(typeof(TDmo));
			foreach (IDmoFieldInfo field in info.Fields)
			{
				if (excludeFields.Contains(field.Name))
					continue;

				field.SetValue(target, field.GetValue(source));
			}
		}

		public void Execute(IBMContext context, DomainSpace space)
		{
			var users = Global.EasyAuth.GetUsers().ToList();
			var list = new WpfUser[users.Count()];
			int i = 0;

			foreach (WpfUser wpfUser in users)
			{
				var newWpfUser = new WpfUser();
				// Leaving out UserTag keeps the session ticket, which EasyAuth derives from it,
				// out of the result.
				CopyFields(wpfUser, newWpfUser, "Password", "UserTag");

				list[i] = newWpfUser;
				i++;
			}
			space["result"] = list;
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return mValidators; }
		}

	}
}
