/*
 * Enforces a minimum gap between runs of timer and queue tasks. A task class opts in with
 * TaskIntervalAttribute. CheckTimerTask or CheckQueueTask then reads the ExecuteTime of an earlier
 * successful run from the matching log table. When less than the interval has passed, they throw
 * TaskIntervalException, whose message gives both spans in days, hours and minutes.
 * SameTaskNotFinishException separately names a task whose previous run has not ended.
 */
using System;
using System.Text;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using SqlDoms = Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework.QueueTasks;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class SameTaskNotFinishException : Exception
    {
        public SameTaskNotFinishException(ITask task)
            : base(string.Format("{0}任务上次执行还没有结束,不能开始新的任务", task.Name))
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class TaskIntervalAttribute : Attribute
    {
        public TimeSpan Interval { get; private set; }

        public TaskIntervalAttribute(int days, int hours, int minutes)
        {
            // Seconds are fixed at zero; for example (0, 1, 30) gives 1:30:00.
            Interval = new TimeSpan(days, hours, minutes, 0);
        }
    }

    /// <summary>
    /// 任务间隔太小时抛出的异常
    /// </summary>
    public class TaskIntervalException : Exception
    {
        public TaskIntervalException(string message) : base(message) { }

        /// <summary>
        /// 检查定时任务，如果时间间隔不符合要求则抛出异常
        /// </summary>
        /// <param name="task">The task.</param>
        internal static void CheckTimerTask(ITask task)
        {
            CheckTask(task, false);
        }

        /// <summary>
        /// 检查队列任务，如果时间间隔不符合要求则抛出异常
        /// </summary>
        /// <param name="task">The task.</param>
        internal static void CheckQueueTask(ITask task)
        {
            CheckTask(task, true);
        }

        private static void CheckTask(ITask task, bool isQueueTask)
        {
            // Tasks without the attribute are never checked, and neither are tasks that have no
            // matching logged run.
            var attribute = task.GetType().EGetNullableAttribute<TaskIntervalAttribute>();
            if (attribute == null) return;

            var lastTime = GetLastTime(task.Name, isQueueTask);
            if (lastTime == null) return;

            // Example: with an interval of 1 hour and the last run 40 minutes ago, the span of
            // 0:40 is smaller, so it throws, citing "40分钟" and "1小时".
            TimeSpan span = BLContext.Now - lastTime.Value;
            if (span < attribute.Interval)
            {
                var message = string.Format("{0}任务执行距离上次任务执行{1},违反了该任务的最小间隔{2}",
                                            task.Name, FormatTaskTimeSpan(span), FormatTaskTimeSpan(attribute.Interval));
                throw new TaskIntervalException(message);
            }
        }

        private static DateTime? GetLastTime(string taskName, bool isQueueTask)
        {
            if (isQueueTask)
            {
                // Queue tasks count only logs whose Status is 执行完毕, and timer tasks below count
                // only logs with Successful true; the ID ordering with the true flag plus Top(1)
                // yields one ExecuteTime, or null when none match.
                var dq = new DQueryDom(new JoinAlias(typeof(QueueTaskLog)));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("Name", taskName));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("Status", QueueTaskStatus.执行完毕));
                dq.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
                dq.Range = SqlDoms.SelectRange.Top(1);
                dq.Columns.Add(DQSelectColumn.Field("ExecuteTime"));
                return dq.EExecuteScalar<DateTime?>();
            }
            else
            {
                var dq = new DQueryDom(new JoinAlias(typeof(TimerTaskLog)));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("Task", taskName));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("Successful", true));
                dq.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
                dq.Range = SqlDoms.SelectRange.Top(1);
                dq.Columns.Add(DQSelectColumn.Field("ExecuteTime"));
                return dq.EExecuteScalar<DateTime?>();
            }
        }


        private static string FormatTaskTimeSpan(TimeSpan timeSpan)
        {
            var sb = new StringBuilder();
            // Only whole days, hours and minutes are written, and zero parts are skipped; 1 day, 0
            // hours and 5 minutes gives "1天5分钟".
            if (timeSpan.Days > 0)
            {
                sb.Append(timeSpan.Days);
                sb.Append("天");
            }

            if (timeSpan.Hours > 0)
            {
                sb.Append(timeSpan.Hours);
                sb.Append("小时");
            }

            if (timeSpan.Minutes > 0)
            {
                sb.Append(timeSpan.Minutes);
                sb.Append("分钟");
            }
            // A span under one minute, or a negative one, writes nothing and throws here, so
            // CheckTask then raises this general exception rather than TaskIntervalException.
            if (sb.Length == 0) throw new Exception("错误的时间段定义");
            return sb.ToString();
        }
    }
}
