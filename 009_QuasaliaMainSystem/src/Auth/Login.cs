/*
 * Exported login method: it runs the EasyAuth plugin chain over the request's space, then replaces
 * the whole space with just the session ticket under "id".
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

namespace Quasalia.MainSystem.Auth
{
	[FendaVan.WebPluginFramework.BLExport]	
	public class Login: IBLMethod
	{
        public void Execute(IBMContext context, DomainSpace space)
		{
            Global.EasyAuth.Auth(space);
			// Read before Clear, because Clear removes the User that the plugins stored.
			var user = space.As<WpfUser>("User");
		    space.Clear();// 必须清掉，否则bpda那里会把用户对象转成json对象，转出问题
			space["id"] = EasyAuth.GetUserTicket(user);
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return EnumerableUtil.Null<IBLValidator>(); }
		}
	}
}
