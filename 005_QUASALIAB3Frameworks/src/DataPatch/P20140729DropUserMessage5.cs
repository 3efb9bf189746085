/*
 * Drops the UserMessage table and then the UserMessageBody table using SafeDropTable, and runs as
 * a pre-patch.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.DataPatch
{
    [DataPrePatch]
    public class P20140729DropUserMessage5 : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            // The table that holds UserMessageBody_ID is dropped before the table of bodies it
            // refers to.
            DataPatchUtil.SafeDropTable(typeof(UserMessage), context.Session);
            DataPatchUtil.SafeDropTable(typeof(UserMessageBody), context.Session);
        }
    }
}
