/*
 * Queues a background task that pushes one text message to a set of users through Bpns, turning
 * user IDs into user names only when the task runs. Add is the only way to create the task, and it
 * skips queuing when no Bpns API key is configured or the ID list is empty.
 */
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework.QueueTasks;
using FendaVan.WebPluginFramework;
using Quasalia.MainSystem.Rpcs;
using Quasalia.MainSystem;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.Tasks
{
    class SendBpnsMessageTask : ITask
    {
        public static void Add(long[] receivingUserIDList, string message)
        {
            var config = new MainSystemConfig();
            // With no API key configured, push is treated as disabled and the call returns without
            // queuing anything.
            if (string.IsNullOrEmpty(config.BpnsApiKey.Value))
            {
                return;
            }
            // Returning here also avoids running an IN condition with no values later.
            if (receivingUserIDList.Length == 0)
            {
                return;
            }
            QueueTaskService.Add(new SendBpnsMessageTask(receivingUserIDList, message));
        }




        private SendBpnsMessageTask(long[] receivingUserIDList, string message)
        {
            mReceivingUserIDList = receivingUserIDList;
            mMessage = message;
        }



        long[] mReceivingUserIDList;
        public string mMessage;

        public void Execute()
        {
            // Selects the names of WpfUser rows whose ID is in the list; an ID with no matching
            // user simply yields no name.
            var dom = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"),mReceivingUserIDList.Select(item => DQExpression.Value(item)).ToArray()));
            dom.Columns.Add(DQSelectColumn.Field("Name"));
            var userNames = dom.EExecuteList<string>();

            foreach (var userName in userNames)
            {
                // Sends one push per user name found, each with the same text.
                Bpns.SendMessage(userName, mMessage);
            }
        }

        public string Name
        {
            get { return "消息推送任务"; }
        }
    }
}
