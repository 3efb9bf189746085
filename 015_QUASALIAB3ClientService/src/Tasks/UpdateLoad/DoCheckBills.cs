/*
 * Sends a check request for each weight-bill check that has a B3ID but is not yet synced, then
 * marks it synced locally. Each row, a B3ID and creator pair, gets its own client acting as that
 * creator.
 */
namespace QUASALIA.B3ClientService.Tasks.UpdateLoad
{
    using FendaVan.WebPluginFramework;
    using FendaVan.WebPluginFramework.QUASALIAClients;
    using System.Collections.Generic;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using Forks.EnterpriseServices.DomainObjects2;

    public static class DoCheckBills
    {
        public static void Execute(string uri)
        {
            var billChecks = GetWeightBillCheck();
            foreach (var item in billChecks)
            {
                var client = new QUASALIAClient(uri, item.Item2);
                client.Call<int>("/MainSystem/B3ButcherManage/Rpcs/WeighBillRpc/DoCheck", item.Item1);
                // Marking comes after the call, so if the call throws, the row stays unsynced and
                // is picked up on the next run.
                BO.WeightBillCheck.SetSynced(item.Item1);
            }
        }

        /// <summary>
        /// 结果集为 B3ID,Creator
        /// </summary>
        private static List<System.Tuple<long, string>> GetWeightBillCheck()
        {
            var dom = new DQueryDom(new JoinAlias(typeof(BO.WeightBillCheck)));
            dom.Columns.Add(DQSelectColumn.Field("B3ID"));
            dom.Columns.Add(DQSelectColumn.Field("Creator"));
            dom.Where.Conditions.Add(DQCondition.And(
                DQCondition.IsNotNull(DQExpression.Field("B3ID")),
                DQCondition.EQ("Sync", false)
                ));
            // Tuple order follows the selected columns: Item1 is B3ID and Item2 is Creator.
            return dom.EExecuteList<long, string>();
        }

    }
}
