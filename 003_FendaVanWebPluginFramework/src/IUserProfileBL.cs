/*
 * Business interface, backed by UserProfileBL, that saves and loads a plugin's user profile and
 * deletes a user's profiles; logging is disabled on all four members.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Profiles;

namespace FendaVan.WebPluginFramework
{
    [BusinessInterface(typeof(UserProfileBL))]
    public interface IUserProfileBL
    {
        [Log(Disabled = true)]
        void Save(Plugin plugin, UserProfileBase profile);
        [Log(Disabled = true)]
        UserProfileBase Get(Plugin plugin, WpfUser user);
        [Log(Disabled = true)]
        UserProfileBase Get(Plugin plugin);
        [Log(Disabled = true)]
        void Delete(WpfUser user);
    }
}
