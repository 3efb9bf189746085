/*
 * A named initialization step that executes against a shared InitContext.
 */
using IDbTransaction = System.Data.IDbTransaction;

namespace FendaVan.WebPluginFramework.Initing
{
    public interface IInitStep
    {
        string Name { get; }
        void Execute(InitContext context);
    }
}
