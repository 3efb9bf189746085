/*
 * Adds a Code column typed nvarchar(50) to Department's table through DataPatchUtil.SafeAddColumn,
 * which takes the session, the type, the column name and its SQL type.
 */
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.DataPatch
{
    [DataPrePatch]
    public class P140212AddDepartmentCode : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            DataPatchUtil.SafeAddColumn(context.Session, typeof(Department),
                "Code", "nvarchar(50)", false, "'0'", "ID");
        }
    }
}
