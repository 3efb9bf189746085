/*
 * A timer that tests whether a given time matches and lists its timer tasks.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public interface ITimer
    {
        bool Match(DateTime now);

        IList<ITimerTask> TimerTasks { get; }
    }
}
