/*
 * Business interface, backed by TimerTaskLogBL with logging disabled, whose only member inserts a
 * timer task log record.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using ExceptionUtil = Forks.Utils.ExceptionUtil;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    [BusinessInterface(typeof(TimerTaskLogBL))]
    [Log(Disabled = true)]
    public interface ITimerTaskLogBL
    {
        void Insert(TimerTaskLog dmo);
    }
}
