// Stand-in for Forks.Utils.Timers, named timers that run an action after a delay and then periodically.
using System;
using System.Threading;

namespace Forks.Utils.Timers {

    public interface ITimer : IDisposable {

        void Start();

        void Stop();
    }

    public static class TimerUtil {

        /// <summary>A stopped timer; once started it runs the action after dueTime ms and then every period ms.</summary>
        public static ITimer New(string name, Action action, int dueTime, int period, bool startNow) {
            var timer = new ThreadTimer(name, action, dueTime, period);
            if (startNow) timer.Start();
            return timer;
        }

        private sealed class ThreadTimer : ITimer {

            private readonly string mName;
            private readonly Action mAction;
            private readonly int mDueTime, mPeriod;
            private Timer mTimer;

            public ThreadTimer(string name, Action action, int dueTime, int period) {
                mName = name;
                mAction = action;
                mDueTime = dueTime;
                mPeriod = period;
            }

            public void Start() {
                lock (this) {
                    if (mTimer == null) mTimer = new Timer(Tick, null, mDueTime, mPeriod);
                }
            }

            public void Stop() {
                lock (this) {
                    if (mTimer != null) mTimer.Dispose();
                    mTimer = null;
                }
            }

            private void Tick(object state) {
                try {
                    mAction();
                } catch (Exception e) {
                    new Logger(mName).Error(e.ToString());
                }
            }

            public void Dispose() {
                Stop();
            }
        }
    }
}
