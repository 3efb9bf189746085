/*
 * Pre-patch that sets the current database's compatibility level with sp_dbcmptlevel, choosing 90
 * or 100 from the server version string.
 */
using System;
using System.Linq.Expressions;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.DataPatches
{
    [DataPrePatch]

    public class ReSetCompatibilityLevel : IDataPatch
    {

        public void Execute(Forks.EnterpriseServices.BusinessInterfaces.TransactionContext context)
        {
            // The connection is built only to read the database name from the connection string.
            System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(Wpf.Settings.ConnectionString);
            string database = connection.Database;
            // Only versions matching '2005' or '2008' run a command; any other server runs
            // nothing. Doubling "]" keeps the name valid inside brackets, so a]b becomes [a]]b].
            string sql =
            @"if SUBSTRING(@@VERSION,22,4) = '2005'
exec sp_dbcmptlevel [{Database}],90
else if SUBSTRING(@@VERSION,22,4) = '2008'
exec sp_dbcmptlevel [{Database}],100
".Replace("{Database}", database.Replace("]", "]]"));
            // Executes through SqlHelper with the connection string, not through context.Session.
            Helpers.SqlHelper.SExecuteNonQuery(Wpf.Settings.ConnectionString, sql);
        }

    }
}
