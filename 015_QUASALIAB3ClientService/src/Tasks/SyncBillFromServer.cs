/*
 * Timer task that replaces two local tables with fresh copies pulled over JSON-RPC from the
 * configured server: sale out-store bills, then product tasks. Execute reads the server URL,
 * initializes RpcFacade and runs the two syncs in that order. Each sync fetches a JSON string,
 * deserializes it with Json.NET, truncates its table and inserts every object inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.JsonRpc.Client;
using Forks.JsonRpc.Client.Data;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework.TimerTasks;

namespace QUASALIA.B3ClientService.Tasks
{
    public class SyncBillFromServer : ITimerTask
    {
        public string Name
        {
            get { return "从B3同步单据到Server服务器"; }
        }

        public void Execute()
        {
            var address = BO.ServerHost.GetServerUrl();
            if (string.IsNullOrEmpty(address))
                throw new Exception("请配置服务器地址");
            try
            {
                RpcFacade.Init(address, "B3ClientServer");
            }
            catch (Exception e)
            {
                // A repeated Init is expected on later timer runs, or after another task has
                // already initialized the facade; only an exception with exactly this message is
                // ignored, and any other is rethrown.
                if (e.Message != "Can only start once")
                    throw;
            }

            // No try wraps the syncs, so if this one throws, SyncProductTask does not run in this
            // cycle.
            SyncSaleOutStore();


            SyncProductTask();
        }

        private void SyncProductTask()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/SyncProductTask");
            var infos = JsonConvert.DeserializeObject<List<B3ClientService.BO.ProductTask>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_ProductTask];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                // Commit is reached only after every insert has run, so the truncate and the new
                // rows belong to one transaction.
                tran.Commit();
            }
        }

        private void SyncSaleOutStore()
        {
            // DateTime.Today is midnight, so a run at any hour sends midnight seven days back as
            // the only argument to the server call.
            var from = DateTime.Today.AddDays(-7);
            var data = RpcFacade.Call<string>("/MainSystem/B3Sale/Rpcs/OffLineRpc/OffLineSaleOutStore/OffLineSaleOutStoreRpc/GetSaleOutStoreList", from);
            var infos = JsonConvert.DeserializeObject<List<B3ClientService.BO.SaleOutStore>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_SaleOutStore];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }
    }
}
