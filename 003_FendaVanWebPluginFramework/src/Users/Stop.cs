/*
 * Disables the user named by the lowercase "name" entry after checking that the user exists, and
 * UserBL.Stop still refuses system and internal accounts. The space then goes to Broadcast with
 * /_bc/Wpf/Users/Stop.
 */
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework.Users
{
    /// <summary>
    /// name
    /// </summary>
    [Forks.EnterpriseServices.BLExport]
    public class Stop : UserBLMethodBase, IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            var userBL = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IUserBL>(context);
            string name = space.As<string>("name");
            WpfUser user = userBL.Get(name);
            if (user == null)
            {
                throw new WpfException("用户'{0}'不存在", name);
            }
            userBL.Stop(userBL.Get(name));
            Broadcast("/_bc/Wpf/Users/Stop", space);
        }
    }
}
