/*
 * Makes the same column addition as the Department patch, applied to Domain: a Code column of SQL
 * type nvarchar(50), also run as a DataPrePatch.
 */
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.DataPatch
{
    [DataPrePatch]
    public class P20140225AddDomainCode : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            DataPatchUtil.SafeAddColumn(context.Session, typeof(Domain),
                "Code", "nvarchar(50)", false, "'0'", "ID");
        }
    }
}
