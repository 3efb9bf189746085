/*
 * A pre-patch that widens WPF_InstalledPatches.Plugin to varchar(30) not null. It drops the
 * table's primary key, alters the column, then recreates the clustered key on (Plugin,
 * PatchClass).
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.Patch
{
    [DataPrePatch]
    public class UpdatePathPluginLength : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            // SQL Server will not alter a column that belongs to a primary key, so the key is
            // dropped before the change and recreated after it.
            const string tsql = "ALTER TABLE [WPF_InstalledPatches] DROP CONSTRAINT [PK_WPF_InstalledPatches]\r\n\r\n" +
                "ALTER TABLE [WPF_InstalledPatches] alter column Plugin varchar(30) not null\r\n\r\n" +
                "ALTER TABLE dbo.WPF_InstalledPatches ADD CONSTRAINT\r\n" +
                "\tPK_WPF_InstalledPatches PRIMARY KEY CLUSTERED \r\n" +
                "\t(\r\n" +
                "\tPlugin,\r\n" +
                "\tPatchClass\r\n" +
                "\t) ON [PRIMARY]\r\n";
            context.Session.ExecuteSqlNonQuery(tsql);
        }
    }
}
