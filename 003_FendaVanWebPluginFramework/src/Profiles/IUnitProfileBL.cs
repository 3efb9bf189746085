/*
 * Business interface, backed by UnitProfileBL, that saves a plugin's unit profile and loads it
 * back by plugin.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Profiles;

namespace FendaVan.WebPluginFramework.Profiles
{
    [BusinessInterface(typeof(UnitProfileBL))]
    public interface IUnitProfileBL
    {
        void Save(Plugin plugin, UnitProfileBase profile);
        UnitProfileBase Get(Plugin plugin);
    }
}
