/*
 * Holds a five-field time expression and a list of tasks. Match re-parses TimeDescribe on every
 * call and returns true only when minute, hour, day, month and weekday all match; the weekday
 * comes from DayOfWeek, with Sunday as 0. An expression that Parse rejects never matches.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class CommonTimer : ITimer
    {
        public string TimeDescribe { get; set; }

        private List<ITimerTask> mTimerTasks = new List<ITimerTask>();

        public IList<ITimerTask> TimerTasks
        {
            get { return mTimerTasks;}
        }

        public bool Match(DateTime now)
        {
            var timeDef = CommonTimerTimeDef.Parse(TimeDescribe);
            if (timeDef == null)
                return false;
            return timeDef.Minute.Match(now.Minute) &&
                timeDef.Hour.Match(now.Hour) &&
                timeDef.Day.Match(now.Day) &&
                timeDef.Month.Match(now.Month) &&
                timeDef.Week.Match((int)now.DayOfWeek);
        }
    }
}
