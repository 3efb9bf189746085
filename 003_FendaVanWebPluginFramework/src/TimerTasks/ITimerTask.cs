using FendaVan.WebPluginFramework.QueueTasks;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    /// <summary>
    /// A task that timers run; being a queue task, it can also run in the background queue.
    /// </summary>
    public interface ITimerTask : ITask
    {
    }

    /// <summary>
    /// Marks a timer task that the timer hands to the background queue instead of running it.
    /// </summary>
    public interface IExecuteInQueueTask
    {
    }
}
