/*
 * A data patch that executes inside a TransactionContext during installation.
 */
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.WebPluginFramework.Install
{
    public interface IDataPatch
    {
        void Execute(TransactionContext context);
    }

}
