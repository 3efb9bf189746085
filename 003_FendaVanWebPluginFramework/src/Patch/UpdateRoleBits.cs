/*
 * Data patch that drops constraints on WPF_RoleThemeRoles and WPF_UserRoles inside the session of
 * the given transaction.
 */
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.Patch {
	[DataPrePatch]
	public class UpdateRoleBits : IDataPatch {
		public void Execute(TransactionContext context) {
			// For each table a cursor over sysobjects lists child objects whose names contain DF,
			// the prefix SQL Server gives generated default constraints. It drops each one through
			// dynamic SQL, as DROP CONSTRAINT takes the name as literal text. The first cursor is
			// deallocated before the second reuses its name.
			const string sql =
@"
	declare @Value nvarchar(1000)
	declare @Sql nvarchar(100)
	declare dropsql_cursor cursor for 
	Select [name] From sysobjects Where parent_obj=(Select ID From sysobjects Where 
	name='WPF_RoleThemeRoles') and name like '%DF%'
	open dropsql_cursor  
	fetch next from dropsql_cursor into @Value     
	while @@fetch_status=0   
	begin	
		set @Sql = 'ALTER TABLE dbo.WPF_RoleThemeRoles DROP CONSTRAINT ' + @Value
		exec(@Sql)
	FETCH NEXT FROM dropsql_cursor INTO @Value
	end
	close dropsql_cursor
	deallocate dropsql_cursor
	
	declare dropsql_cursor cursor for 
	Select [name] From sysobjects Where parent_obj=(Select ID From sysobjects Where 
	name='WPF_UserRoles') and name like '%DF%'
	open dropsql_cursor  
	fetch next from dropsql_cursor into @Value     
	while @@fetch_status=0   
	begin	
		set @Sql = 'ALTER TABLE dbo.WPF_UserRoles DROP CONSTRAINT ' + @Value
		exec(@Sql)
	FETCH NEXT FROM dropsql_cursor INTO @Value
	end
	close dropsql_cursor
	deallocate dropsql_cursor
";
			context.Session.ExecuteSqlNonQuery(sql);
		}
	}
}
