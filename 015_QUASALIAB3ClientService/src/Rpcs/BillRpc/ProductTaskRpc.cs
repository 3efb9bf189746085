/*
 * Returns, as JSON, every ProductTask whose ProductBatch equals the given batch string, by running
 * a filtered DmoQuery and serializing the resulting list.
 */
#region

using System.Linq;
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework;

#endregion

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class ProductTaskRpc
    {
        [Rpc]
        public static string GetListByBatch(string batch)
        {
            var query = new DmoQuery(typeof (ProductTask));
            ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.EQ("ProductBatch", batch));
            // The untyped query result is cast to ProductTask; an unmatched batch gives an empty
            // JSON array.
            var result = query.EExecuteList().Cast<ProductTask>().ToList();
            return JsonConvert.SerializeObject(result);
        }
    }
}
