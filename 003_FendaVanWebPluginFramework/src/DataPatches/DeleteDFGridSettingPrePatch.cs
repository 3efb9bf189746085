/*
 * Pre-patch that drops the WPF_DFGridSetting table when sysobjects shows it exists as a user
 * table. When the table is missing, the statement does nothing instead of failing.
 */
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;



using Forks.Utils;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.DataPatches
{
    /// <summary>
    /// 千万不要盲目删除临时表!!!!!!!
    /// </summary>
    [DataPrePatch]
    public class DeleteDFGridSettingPrePatch : IDataPatch
    {
        public void Execute(Forks.EnterpriseServices.BusinessInterfaces.TransactionContext context)
        {
            // Runs through the transaction's session, so the drop is part of the patch's context.
            context.Session.ExecuteSqlNonQuery(@"
if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[WPF_DFGridSetting]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
drop table WPF_DFGridSetting");
        }
    }
}
