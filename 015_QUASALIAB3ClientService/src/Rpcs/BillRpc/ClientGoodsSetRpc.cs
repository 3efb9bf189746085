/*
 * Returns every goods set with its goods as one flat JSON list for the client stations. GetList
 * builds one query that inner-joins each ClientGoodsSet to its ClientGoodsSet_Detail rows on the
 * set's ID. It then reads the rows in a session and maps each one, by column position, to a
 * ClientGoodsSetDto. A set with no goods lines yields no row. A set with three lines yields three
 * DTOs that repeat its ApplyClient and Name.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using Newtonsoft.Json;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3ClientService.Rpcs.RpcBO.Bill;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    /// <summary>
    /// The goods sets of the client stations, as SyncInfoFromServer keeps them.
    /// </summary>
    [Rpc]
    public static class ClientGoodsSetRpc
    {
        /// <summary>
        /// One ClientGoodsSetDto per goods item of each set, as JSON.
        /// </summary>
        [Rpc]
        public static string GetList()
        {
            var set = new JoinAlias(typeof(ClientGoodsSet));
            var detail = new JoinAlias(typeof(ClientGoodsSet_Detail));
            var query = new DQueryDom(set);
            query.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(detail), DQCondition.EQ(set, "ID", detail, "ClientGoodsSet_ID"));
            // The order of these six columns fixes the reader indexes 0 to 5 used below, so adding
            // or moving a column shifts every one of them.
            query.Columns.Add(DQSelectColumn.Field("ApplyClient"));
            query.Columns.Add(DQSelectColumn.Field("Name"));
            query.Columns.Add(DQSelectColumn.Field("Goods_ID", detail));
            query.Columns.Add(DQSelectColumn.Field("Goods_Name", detail));
            query.Columns.Add(DQSelectColumn.Field("Goods_Code", detail));
            query.Columns.Add(DQSelectColumn.Field("Goods_Spec", detail));
            var list = new List<ClientGoodsSetDto>();
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
                while (reader.Read())
                    list.Add(new ClientGoodsSetDto
                    {
                        ApplyClient = (string)reader[0],
                        Name = (string)reader[1],
                        Goods_ID = (long)reader[2],
                        Goods_Name = (string)reader[3],
                        Goods_Code = (string)reader[4],
                        Goods_Spec = (string)reader[5]
                    });
            // With no rows this returns an empty JSON array, not null.
            return JsonConvert.SerializeObject(list);
        }
    }
}
