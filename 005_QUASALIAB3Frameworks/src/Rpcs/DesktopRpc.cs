/*
 * Remote calls that change icons on the current user's default desktop. Each call makes a desktop
 * BL, gets the user's default desktop from it, creating one if needed, and passes that desktop and
 * the menu identities to the matching BL method.
 */
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
namespace QUASALIA.B3Frameworks.Rpcs
{
	/// <summary>
	/// 提供桌面的远程调用
	/// </summary>
	[Rpc]
	public static class DesktopRpc
	{
		[Rpc]
		public static void AddIcon(string menuIdentity, string name)
		{
			var bl = BIFactory.Create<IDesktopBL>();
			var desktop = bl.GetOrCreateCurrentUserDefaultDesktop();
			bl.AddIcon(desktop, menuIdentity, name);
		}

		[Rpc]
		public static void RemoveIcon(string menuIdentity)
		{
			var bl = BIFactory.Create<IDesktopBL>();
			var desktop = bl.GetOrCreateCurrentUserDefaultDesktop();
			bl.RemoveIcon(desktop, menuIdentity);
		}

		[Rpc]
		public static void BeforeIcon(string menuIdentity,string beforeMenuIdentity)
		{
			var bl = BIFactory.Create<IDesktopBL>();
			var desktop = bl.GetOrCreateCurrentUserDefaultDesktop();
			// No checks are made here; both identities reach the BL as given.
			bl.BeforeIcon(desktop, menuIdentity,beforeMenuIdentity);
		}
	}
}
