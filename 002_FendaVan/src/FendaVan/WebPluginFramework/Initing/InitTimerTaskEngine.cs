/*
 * Starts the TimerTaskEngine and then the QueueTaskService, but only when the start-up type is
 * exactly Default. Any other value, including combined flags, skips both.
 */
using FendaVan.WebPluginFramework.QueueTasks;
using FendaVan.WebPluginFramework.TimerTasks;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitTimerTaskEngine : IInitStep
    {
        public void Execute(InitContext context)
        {
            if (context.StartUpType == StartUpType.Default)
            {
                TimerTaskEngine.Start();
                QueueTaskService.Start();
            }
        }

        public string Name { get { return "Start TimerTaskEngine"; } }
    }
}
