/*
 * A data patch that renames the subsystem path segment "e6" to "E6" in saved favorite-menu URLs
 * and in users' default-system settings.
 */
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Install;

namespace Quasalia.MainSystem.DataPatches
{
    [DataPatch]
    public class SubSystemChangeNamee6toE6 : IDataPatch
    {
        public void Execute(Forks.EnterpriseServices.BusinessInterfaces.TransactionContext context)
        {
            // REPLACE changes every "/O/e6" occurrence in each URL. Only profiles whose default is
            // exactly 'e6' are updated.
            string sql = @"Update MainSystem_FavoriteMenu set Url = REPLACE(Url, '/O/e6', '/O/E6')
update MainSystem_UserProfile set DefaultSystem = 'E6' where DefaultSystem = 'e6'";
            context.Session.ExecuteSqlNonQuery(sql);
        }
    }
}
