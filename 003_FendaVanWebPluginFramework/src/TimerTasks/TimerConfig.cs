/*
 * Keeps a process-wide static list of timers that Register fills. A timer given as an expression
 * string or as a callback is wrapped in DynamicTimer, which drives a private CommonTimer. The
 * callback form asks for the expression again on every Match, so the schedule can change while
 * running. The instance Timers list is separate from this static registry.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class TimerConfig
    {
        /// <summary>
        /// Nothing stops the same timer from being added twice, because each Register call appends
        /// another entry.
        /// </summary>
        public static void Register(ITimer timer)
        {
            mRegistedTimers.Add(timer);
        }

        /// <summary>
        /// 注册定时任务列表，timeDescribe为表达式，格式为：
        /// 分 时 日 月 周
        /// </summary>
        /// <param name="timeDescribe">表达式s</param>
        /// <param name="tasks">定时任务列表</param>
        public static void Register(string timeDescribe, params ITimerTask[] tasks)
        {
            var timer = new DynamicTimer(timeDescribe, tasks);
            Register(timer);
        }

        /// <summary>
        /// 注册定时任务列表，timeDescribe为表达式，格式为：
        /// 分 时 日 月 周
        /// </summary>
        /// <param name="getTimeDescribe">表达式s的回调函数</param>
        /// <param name="tasks">定时任务列表</param>
        public static void Register(Func<string> getTimeDescribe, params ITimerTask[] tasks)
        {
            var timer = new DynamicTimer(getTimeDescribe, tasks);
            Register(timer);
        }

        internal static List<ITimer> RegistedTimers
        {
            get
            {
                return mRegistedTimers;
            }
        }

        private static List<ITimer> mRegistedTimers = new List<ITimer>();

        public IList<ITimer> Timers
        {
            get { return mTimers; }
        }

        private readonly List<ITimer> mTimers = new List<ITimer>();

        public TimerConfig()
        {
        }
        private class DynamicTimer : ITimer
        {
            /// <summary>
            /// The tasks array is copied entry by entry into the wrapped CommonTimer, so later
            /// changes to the array do not reach the timer.
            /// </summary>
            public DynamicTimer(string timeDescribe, params ITimerTask[] tasks)
            {
                mCommonTimer.TimeDescribe = timeDescribe;
                foreach (var task in tasks)
                    mCommonTimer.TimerTasks.Add(task);
            }

            public DynamicTimer(Func<string> getTimeDescribe, params ITimerTask[] tasks)
            {
                mGetTimeDescribe = getTimeDescribe;
                foreach (var task in tasks)
                    mCommonTimer.TimerTasks.Add(task);
            }

            /// <summary>
            /// A callback that returns null or empty disables the timer for that check, returning
            /// false before any parsing or logging. Otherwise the callback's value replaces the
            /// stored expression each time.
            /// </summary>
            public bool Match(DateTime now)
            {
                if (mGetTimeDescribe != null)
                    mCommonTimer.TimeDescribe = mGetTimeDescribe();
                if (string.IsNullOrEmpty(mCommonTimer.TimeDescribe))
                    return false;
                return mCommonTimer.Match(now);
            }

            private Func<string> mGetTimeDescribe;
            private CommonTimer mCommonTimer = new CommonTimer();

            public IList<ITimerTask> TimerTasks
            {
                get
                {
                    return mCommonTimer.TimerTasks;
                }
            }
        }
    }
}
