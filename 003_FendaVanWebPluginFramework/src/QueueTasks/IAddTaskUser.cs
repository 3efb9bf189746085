/*
 * Implemented by tasks that carry the ID of the user who added them.
 */
using Forks.Utils;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    public interface IAddTaskUser
    {
        long AddTaskUser_ID { get; set; }
    }
}
