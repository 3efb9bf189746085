// Stand-in for Forks.Utils.Threading.OrderedTaskScheduler, a scheduler that runs its tasks one after another on one thread.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Forks.Utils.Threading {

    public class OrderedTaskScheduler : TaskScheduler {

        private readonly BlockingCollection<Task> mTasks = new BlockingCollection<Task>();

        public OrderedTaskScheduler() {
            new Thread(() => {
                foreach (var task in mTasks.GetConsumingEnumerable()) TryExecuteTask(task);
            }) { IsBackground = true, Name = "OrderedTaskScheduler" }.Start();
        }

        protected override void QueueTask(Task task) {
            mTasks.Add(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) {
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks() {
            return mTasks.ToArray();
        }
    }
}
