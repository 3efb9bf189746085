/*
 * Defines a persisted queue task that waits two seconds and then fails about half the time. It
 * gives the task list page a supply of both finished and failed entries to resume or delete.
 */
#region

using System;
using System.Threading;
using FendaVan.WebPluginFramework.QueueTasks;

#endregion

namespace FendaVan.Web.Pages.Tools
{
    partial class PersistTaskList
    {
        [Serializable]
        private class TestTask: QueueTaskBase
        {
            public override bool PersistTask {
                get
                {
                    return true;
                }
            }

            public override string Name
            {                
                get { return "后台任务测试"; }
            }

            public override void Execute(QueueTaskContext context)
            {
                Random r = new Random();
                // Next(10) yields 0 to 9; the five values 0 to 4 throw below, so each run fails
                // with a probability of one half.
                int next = r.Next(10);
                Thread.Sleep(2000);
                if (next < 5)
                    throw new Exception("随机数错误");
            }

            public override string Description
            {
                get { return "描述"; }
            }

        }
    }
}
