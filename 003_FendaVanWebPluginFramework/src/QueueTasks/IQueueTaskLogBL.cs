/*
 * Business interface, backed by QueueTaskLogBL with logging off, for the log record of a queue
 * task.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using ExceptionUtil = Forks.Utils.ExceptionUtil;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    [BusinessInterface(typeof(QueueTaskLogBL))]
    [Log(Disabled = true)]
    public interface IQueueTaskLogBL
    {
        QueueTaskLog Load(long id);
        void Insert(QueueTaskLog mLog);
        /// <summary>
        /// Run and Finish take only the record, while Abort also receives the exception that
        /// stopped the task.
        /// </summary>
        void Run(QueueTaskLog mLog);
        void Finish(QueueTaskLog mLog);
        void Abort(QueueTaskLog mLog, Exception ex);
    }
}
