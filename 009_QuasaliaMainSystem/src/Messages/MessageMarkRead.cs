using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;
using Forks.Utils;

using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Quasalia.MainSystem.Messages
{
	[FendaVan.WebPluginFramework.BLExport]
    public class MessageMarkRead: NoValidatorMethod, IBLMethod
    {

        #region IBLMethod 成员

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            if (!space.ContainsKey("ID"))
                return;

            MessageBox.MarkRead( BLContext.User.ID, space.As<long>("ID")  );
        }
        #endregion
    }
}
