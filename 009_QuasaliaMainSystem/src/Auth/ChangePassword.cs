/*
 * Exported business method that changes the current user's password: it reads "newPwd" and
 * "oldPwd" from the space, checks the new password with PasswordUtil, then passes both to the user
 * business interface, with no validators attached.
 */
using System.Collections.Generic;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

using Forks.Utils.Collections;
using Quasalia.MainSystem.Utils;

namespace Quasalia.MainSystem.Auth
{
	[FendaVan.WebPluginFramework.BLExport]
	public class ChangePassword: IBLMethod
	{
		public void Execute(IBMContext context, DomainSpace space)
		{
			IUserBL userBL = BIFactory.Create<IUserBL>(context);
            // The target user comes from the request context, not from the space arguments.
            WpfUser user = BLContext.User;

			string newPwd = space.As<string>("newPwd");
			string oldPwd = space.As<string>("oldPwd");

			// 检查新密码的合法性
			PasswordUtil.CheckPasswordWhenChange(user, newPwd, null);

			userBL.ChangePassword(user, newPwd, oldPwd);
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return EnumerableUtil.Null<IBLValidator>(); }
		}

	}
}
