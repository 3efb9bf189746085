using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;
using Forks.Utils;

namespace Quasalia.MainSystem.Messages
{
	[FendaVan.WebPluginFramework.BLExport]
    public class HasUnReadMessage:NoValidatorMethod, IBLMethod
    {

        #region IBLMethod 成员

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            space["result"] = BIFactory.Create<IUserMessageBL>().HasUnReadMessage( BLContext.User.ID);
        }
        #endregion
    }
}
