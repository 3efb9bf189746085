/*
 * Timer task that runs the four upload steps in sequence against the configured server URL. It
 * throws when no URL is configured.
 */
namespace QUASALIA.B3ClientService.Tasks
{
    using FendaVan.WebPluginFramework.QueueTasks;
    using FendaVan.WebPluginFramework.TimerTasks;
    using QUASALIA.B3ClientService.BO;
    using QUASALIA.B3ClientService.Tasks.UpdateLoad;

    public class UploadTest : ITimerTask
    {
        public string Name
        {
            get
            {
                return "测试上传";
            }
        }

        public void Execute()
        {
            var serverUrl = ServerHost.GetServerUrl();
            if (string.IsNullOrEmpty(serverUrl))
                throw new System.Exception("请配置服务器地址");
            // An exception in any step stops the steps after it for this run.
            UpLoadWeightBill.Execute(serverUrl);
            UploadOrderDetail.Execute(serverUrl);
            UploadSecondOrder.Execute(serverUrl);
            DoCheckBills.Execute(serverUrl);
        }
    }
}
