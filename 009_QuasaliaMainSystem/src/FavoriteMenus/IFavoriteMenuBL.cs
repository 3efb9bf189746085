/*
 * Business interface, bound to FavoriteMenuBL, for a user's favorite menus, covering single and
 * bulk changes and restoring source menus. The Log attribute sits on the interface itself, so
 * logging is off for every method.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;

using Forks.EnterpriseServices.BusinessInterfaces;
using Quasalia.MainSystem.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem.FavoriteMenus
{
    [BusinessInterface(typeof(FavoriteMenuBL))]
    [FendaVan.WebPluginFramework.Log(Disabled = true)]
    public interface IFavoriteMenuBL
    {
        void Insert(FavoriteMenuBO bo);
        FavoriteMenuCollection Load(long userID);
        void Save(FavoriteMenuCollection menus);
        void Empty();
        void Delete(long menuID);
        void Deletes(IList<long> menuIDs);

        void SaveMenus(List<FavoriteMenuBO> menus);
        void RestoreSourceMenus(IList<long> menuIDs);
    }
}
