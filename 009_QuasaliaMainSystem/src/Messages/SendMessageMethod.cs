using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.CommonStructs;
using Forks.Utils;

namespace Quasalia.MainSystem.Messages
{
	[FendaVan.WebPluginFramework.BLExport]
    public class SendMessageMethod: NoValidatorMethod, IBLMethod
    {

        #region IBLMethod 成员

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            PCheck.IsTrue(space.Defined("message"), "缺少message");

            MessageBox.SendMessage((MessageBO)(MessageStruct)space["message"], space.As<string[]>("userNames"));
        }
        #endregion
    }
}
