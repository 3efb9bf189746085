/*
 * Business interface, backed by RoleBL, for a user's permission bits per plugin and role group;
 * only SaveAll has logging enabled.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.WebPluginFramework
{
    [BusinessInterface(typeof(RoleBL))]
    public interface IRoleBL
    {
        [Log(Disabled = true)]
        void Save([NonDmoType]Plugin plugin, WpfUser user, string roleGroup, int roleBits);
        /// <summary>
        /// WpfUser.IsInRole masks this bit set with a role's BitMask when no custom permission
        /// function is registered.
        /// </summary>
        [Log(Disabled = true)]
        long Get([NonDmoType]Plugin plugin, WpfUser user, string roleGroup);
        [Log(Disabled = true)]
        DmoCollection<UserRole> GetAll(WpfUser user);
        [LogicName("设置权限")]
        [Log(Disabled = false)]
        void SaveAll(WpfUser user, [NonDmoType]IList<RoleBase> roles);
    }
}
