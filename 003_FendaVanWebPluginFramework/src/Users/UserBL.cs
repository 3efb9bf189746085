/*
 * Exported BL methods for user management that read their arguments from a DomainSpace. The base
 * class supplies a role validator and a Broadcast helper. The helper forwards a call to the main
 * system unless this process is MainSystem and the only system, MainSystem is not installed, or
 * the space defines "disablebc". Create makes the user, then broadcasts the same space, then
 * writes a log entry. GetAll returns users, optionally filtered by their Stopped flag.
 */
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using DomainSpace = Forks.EnterpriseServices.DomainSpace;
using Forks.Utils;
using System.Security.Cryptography;
using Forks.EnterpriseServices.DomainObjects2.DQuery;


namespace FendaVan.WebPluginFramework.Users
{
    public abstract class UserBLMethodBase
	{
		protected static void Broadcast(string cmdPath, DomainSpace space)
		{
			// When this process is MainSystem and the only system, there is nobody to forward to.
			if (Wpf.SubSystem == "MainSystem" && SystemNames.Current.Count == 1)
			{
				return;
			}

			// A caller can define "disablebc" in the space to stop the call from being forwarded.
			if (HasMainSystem && !space.Defined("disablebc"))
			{
				RemoteBL.Call(cmdPath, space);
			}
		}

		static bool HasMainSystem
		{
			get
			{
				return PluginManager.Current.Installed("MainSystem");
			}
		}

		private readonly IEnumerable<IBLValidator> mValidators = new[] { new RoleValidator("System.系统维护.用户管理") };

		/// <summary>
		/// 业务逻辑验证.
		/// 
		/// </summary>
		public IEnumerable<IBLValidator> Validators
		{
			get
			{
				return mValidators;
			}
		}
	}

	/// <summary>
	/// 创建用户
	/// </summary>
    [BLExport]
    public class Create : UserBLMethodBase, IBLMethod
	{
		public void Execute(FendaVan.WebPluginFramework.BL.IBMContext context, DomainSpace space)
		{
			var name = space.As<string>("name");  //required

            // The password is optional; when it is absent or null, a random 10-character ASCII
            // string is used.
            var pwd = (string)space.GetDefault<object>("password", null) ?? StringUtil.CreateAsciiRandomString(10);

            var remark = space.GetDefault("remark", string.Empty);
            var roleSchema = space.GetDefault("roleschema", "default");

            var clientIP = space.GetDefault<string>("ClientIP", string.Empty);
            BLContext.ClientIP = clientIP;

			var userBL = BIFactory.Create<IUserBL>(context);

			var user = userBL.Create(name, pwd, roleSchema, remark);
			
			Broadcast("/_bc/Wpf/Users/Create", space);

			LogHelper.Log(user, "新建", true);
		}
	}

	/// <summary>
	/// 取得所有用户
	/// </summary>
	[BLExport]
	public sealed class GetAll : UserBLMethodBase, IBLMethod
	{
		public void Execute(FendaVan.WebPluginFramework.BL.IBMContext context, DomainSpace space)
		{
			var query = new DmoQuery(typeof(WpfUser));
			object stopped;
			// The filter applies only when the space contains "stopped", and the raw value is
			// compared to the Stopped field.
			if (space.TryGetValue("stopped", out stopped))
			{
				query.Where.Conditions.Add(DQExpression.EQ(DQExpression.Field("Stopped"), DQExpression.Value(stopped)));
			}

			var list = new List<WpfUser>();

			context.Session.Fill(list, query);

			// Always an array, and empty when no user matches.
			space["result"] = list.ToArray();
		}

	}
}
