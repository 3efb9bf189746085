/*
 * Data patch, marked with DataPrePatch, that drops the DesktopIcon table through
 * DataPatchUtil.SafeDropTable using the session of the supplied transaction context.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework.Install;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.DataPatch
{
    /// <summary>
    /// 修正更新时的参照桌面快捷方式不能更新的BUG
    /// </summary>
    [DataPrePatch]
    public class P20151014ClearDesktopIcon : IDataPatch
    {

        public void Execute(TransactionContext context)
        {
            DataPatchUtil.SafeDropTable(typeof(DesktopIcon), context.Session);
        } 
    }
}
