/*
 * Saves a page layout as a JSON string keyed by URL, or restores the default layout for that URL.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(UserPageLayoutBL))]
    public interface IUserPageLayoutBL
    {

        void RestoreDefault(string url);

        void Save(string url, string jsonConfig);
    }
}
