/*
 * A data patch that makes ID the only primary-key column of MainSystem_FavoriteMenu. It counts the
 * columns in PK_MainSystem_FavoriteMenu from SQL Server catalog views. It leaves the table alone
 * if that count is 1, drops a two-column key, then adds a clustered key on ID.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.DomainObjects2;

namespace Quasalia.MainSystem.DataPatches
{
    [DataPatch]
    public class FixFavoriteMenuPrimaryKey : IDataPatch
    {
        /// <summary>
        /// Returns 0 when no index with that name exists.
        /// </summary>
        private static int GetPKColumnsCount(IDmoSession session)
        {
            var sql = @"select COUNT(*) from sys.index_columns a join sys.indexes b 
on a.object_id = b.object_id and a.index_id=b.index_id
where b.name ='PK_MainSystem_FavoriteMenu'";
            return Convert.ToInt32(session.ExecuteSqlScalar(sql));
        }

        public void Execute(TransactionContext context)
        {
            var pkColumnsCount = GetPKColumnsCount(context.Session);

            // A one-column key is taken to be the ID key already in place, so the patch can run
            // again without harm.
            if (pkColumnsCount == 1)
            {
                return;
            }
            else if (pkColumnsCount == 2)
            {
                // The old key must be dropped before a constraint of the same name can be added.
                var sql = @"IF  EXISTS (SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[MainSystem_FavoriteMenu]') AND name = N'PK_MainSystem_FavoriteMenu')
ALTER TABLE [MainSystem_FavoriteMenu] DROP CONSTRAINT [PK_MainSystem_FavoriteMenu]
";
                context.Session.ExecuteSqlNonQuery(sql);
                context.Session.Go();
            }

            // Reached for a count of 2 after the drop, and for any other count other than 1, such
            // as 0 when no key exists.
            var alterPk = @"ALTER TABLE MainSystem_FavoriteMenu ADD CONSTRAINT
	PK_MainSystem_FavoriteMenu PRIMARY KEY CLUSTERED 
	(
	ID
	) ON [PRIMARY]
";
            context.Session.ExecuteSqlNonQuery(alterPk);
        }
    }
}
