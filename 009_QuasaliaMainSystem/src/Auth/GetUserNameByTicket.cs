/*
 * Exposes a BL method that looks up a user by the "ticket" value in the domain space through
 * Global.EasyAuth. It writes that user's Name to "result", or an empty string when the lookup
 * fails.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

namespace Quasalia.MainSystem.Auth
{
    [BLExport]
    public sealed class GetUserNameByTicket : IBLMethod
    {
        /// <summary>
        /// No validators are declared, so the Validators property returns this empty array.
        /// </summary>
        private global::System.Collections.Generic.IEnumerable<FendaVan.WebPluginFramework.BL.IBLValidator> mValidators = new FendaVan.WebPluginFramework.BL.IBLValidator[0];

        /// <summary>
        /// BL方法名:GetUserNameByTicket
        /// <para>参数:String ticket</para>
        /// <para>返回结果:String result</para>
        /// </summary>
        public void Execute(FendaVan.WebPluginFramework.BL.IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            WpfUser user;
            if (Global.EasyAuth.TryGet(space.As<string>("ticket"), out user))
            {
            	space["result"] = user.Name;
            }
            else
            {
            	// An unmatched ticket is reported as an empty string, so callers test the result
            	// for "" rather than for null.
            	space["result"] = "";
            }
        }

        public global::System.Collections.Generic.IEnumerable<FendaVan.WebPluginFramework.BL.IBLValidator> Validators
        {
            get
            {
                return mValidators;
            }
        }
    }
}
