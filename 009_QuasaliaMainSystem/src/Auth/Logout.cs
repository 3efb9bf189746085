/*
 * Exported logout method: it reads the ticket from "id" and signs it out through Global.EasyAuth,
 * which ignores unknown tickets.
 */
using System.Collections.Generic;

using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

using Forks.Utils.Collections;
using Forks.Utils;

using System.Web;

namespace Quasalia.MainSystem.Auth
{
	[FendaVan.WebPluginFramework.BLExport]
	public class Logout: IBLMethod
	{
		public void Execute(IBMContext context, DomainSpace space)
		{
			var ID = space.As<string>("id");
			Global.EasyAuth.SignOut(ID);
		}

		public IEnumerable<IBLValidator> Validators
		{
			get { return EnumerableUtil.Null<IBLValidator>(); }
		}

	}
}
