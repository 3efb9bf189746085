/*
 * Lists SaleOutStore rows loaded on one day as JSON. The load-time window is always applied;
 * customer, delivery line and bill state are added as equality filters only when the given text is
 * not blank. All conditions go into the same where group.
 */
#region

using System;
using System.Linq;
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework;

#endregion

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class SaleOutStoreRpc
    {
        [Rpc]
        public static string SyncList(DateTime date, string customerName,string sendLineName, string billstate)
        {
            var q = new DmoQuery(typeof(SaleOutStore));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.GreaterThanOrEqual("LoadTime", date));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.LessThan("LoadTime", date.AddDays(1)));
            // Null, empty or whitespace-only filter values add no condition, so passing all three
            // as blank returns every load on that day.
            if (!string.IsNullOrWhiteSpace(customerName))
            {
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ("Customer_Name", customerName));
                
            }
            if (!string.IsNullOrWhiteSpace(sendLineName))
            {
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ("DeliverGoodsLine_Name", sendLineName));
            }
            if (!string.IsNullOrWhiteSpace(billstate))
            {
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ("BillState", billstate));
            }
            var result = q.EExecuteList().Cast<SaleOutStore>().ToList();

            return JsonConvert.SerializeObject(result);
        }
    }
}
