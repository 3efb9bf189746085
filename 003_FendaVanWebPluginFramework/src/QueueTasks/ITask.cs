/*
 * A named queue task whose Execute takes no arguments and returns nothing.
 */
using Forks.Utils;
using FendaVan.WebPluginFramework;
using IDbTransaction = System.Data.IDbTransaction;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    public interface ITask
    {
        string Name { get; }
        void Execute();
    }
}
