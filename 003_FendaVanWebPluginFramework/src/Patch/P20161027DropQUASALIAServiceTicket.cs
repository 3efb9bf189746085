/*
 * Resolves the database table that the QUASALIAServiceTicket type maps to through DmoInfo and
 * drops it with raw SQL run on the patch's session.
 */
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.QUASALIAClients;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.Patch
{
    /// <summary>
    /// Runs as a pre-patch and drops the table mapped to QUASALIAServiceTicket if it exists.
    /// </summary>
    [DataPrePatch]
    public class P20161027DropQUASALIAServiceTicket : IDataPatch
    {
        public void Execute(Forks.EnterpriseServices.BusinessInterfaces.TransactionContext context)
        {
            SafeDropTable(typeof(QUASALIAServiceTicket), context.Session);
        }

		private static void SafeDropTable(System.Type dmoType, IDmoSession session)
		{
			var tableName = DmoInfo.Get(dmoType).MappedDBObject;
			// The script first checks sys.objects for a user table (type U) of that name, so a
			// database without the table runs it without error.
			string sql =
			@"IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}]') AND type in (N'U'))
DROP TABLE [{0}]";
			session.ExecuteSqlNonQuery(string.Format(sql, tableName));
		}
    }
}
