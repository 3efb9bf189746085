/*
 * Business interface, backed by PersistQueueTaskBL with logging off, that inserts, updates,
 * deletes and loads persisted queue tasks by ID.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    [BusinessInterface(typeof(PersistQueueTaskBL))]
    [Log(Disabled = true)]
    public interface IPersistTaskBL
    {
        void Insert(PersistTask task);
        void Delete(PersistTask task);
        void Update(PersistTask task);
        PersistTask Load(long selectID);
    }
}
