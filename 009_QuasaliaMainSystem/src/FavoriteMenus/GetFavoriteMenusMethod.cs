/*
 * An exported business-layer method that loads the current user's favorite menus through
 * IFavoriteMenuBL. It converts each one to FavoriteMenuStruct and returns them as an array under
 * "result" in the domain space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework.CommonStructs;

namespace Quasalia.MainSystem.FavoriteMenus
{
    [FendaVan.WebPluginFramework.BLExport]
    public class GetFavoriteMenusMethod : NoValidatorMethod, IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            var bl = BIFactory.Create<IFavoriteMenuBL>(context);
            // Only menus for the calling user's ID are loaded; no user ID is read from the space.
            var menus = bl.Load(context.User.ID);
            var result = new List<FavoriteMenuStruct>(menus.Count);
            foreach (var menu in menus)
            {
                result.Add((FavoriteMenuStruct)menu);
            }
            // Returned as an array in the order Load returned the menus, and empty when the user
            // has none.
            space["result"] = result.ToArray();
        }
    }
}
