/*
 * Business interface implemented by DesktopBL, with logging disabled for all members. It works on
 * the current user's default desktop: it fetches or creates that desktop, lists its icons, and
 * adds, removes or reorders icons identified by menu identity.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(DesktopBL))]
    [Log(Disabled=true)]
    public interface IDesktopBL
    {
        Desktop GetOrCreateCurrentUserDefaultDesktop();

        void RemoveIcon(Desktop desktop, string menuIdentity);

        void AddIcon(Desktop desktop, string menuIdentity, string name);

        List<DesktopIcon> GetCurrentUserDefaultDesktopIcons();

        void BeforeIcon(Desktop desktop, string menuIdentity, string beforeMenuIdentity);
    }
}
