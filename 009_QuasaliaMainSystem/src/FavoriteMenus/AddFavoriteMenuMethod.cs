/*
 * A business-layer method exported to clients. It takes a favorite-menu struct from the domain
 * space, assigns it to the calling user, and inserts it through IFavoriteMenuBL.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework.CommonStructs;

namespace Quasalia.MainSystem.FavoriteMenus
{
    [FendaVan.WebPluginFramework.BLExport]
    public class AddFavoriteMenuMethod : NoValidatorMethod, IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            // Expects the caller to have put a FavoriteMenuStruct under "favoriteMenuStruct". Any
            // other type fails at this cast.
            var blItem = (FavoriteMenuStruct)space["favoriteMenuStruct"];
            // Replaces any UserID the struct arrived with, so the menu is stored for the current
            // user.
            blItem.UserID = context.User.ID;

            var bl = BIFactory.Create<IFavoriteMenuBL>(context);

            bl.Insert((FavoriteMenuBO)blItem);
        }
    }
}
