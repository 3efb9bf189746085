/*
 * Changes a user's role schema through IUserBL.SetRoleSchema, which also updates users already in
 * the cache. It then passes the same UserName and RoleSchema space to the inherited Broadcast with
 * /_bc/Wpf/Users/SetRoleSchema.
 */
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework.Users
{
    /// <summary>
    /// Parameters:
    ///   UserName string
    ///   RoleSchema string
    /// Return:
    /// </summary>
    [Forks.EnterpriseServices.BLExport]
    public class SetRoleSchema : UserBLMethodBase, IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            var userName = space.As<string>("UserName");
            var roleSchema = space.As<string>("RoleSchema");
            var userBL = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IUserBL>(context);
            WpfUser user = userBL.Get(userName);
            userBL.SetRoleSchema(user, roleSchema);
            Broadcast("/_bc/Wpf/Users/SetRoleSchema", space);
        }
    }
}
