/*
 * Widens Domain's UsingSystemNames column to varchar(1000) and allows null, which matches the
 * property's DbColumn declaration.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.DataPatch
{
    [DataPatch]
    public class P20140512FixDomainSystemNamesLength:IDataPatch
    {
         public void Execute(TransactionContext context)
        {
            // Null values are fine for readers, because SystemIsUsing returns false for them.
            string sqlCommand = @"alter table B3Frameworks_Domain alter column UsingSystemNames varchar(1000) null";
            context.Session.ExecuteSqlNonQuery(sqlCommand);
        }
    }
}
