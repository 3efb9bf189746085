/*
 * Sends the hot fade number of each confirmed, unsynced second order whose order detail already
 * has a B3ID, then marks that second order synced. The query joins each second order to its order
 * detail to get the creator. Rows are grouped by creator so one client serves each creator. Every
 * row is sent by its own call and marked in its own transaction, guarded by row version.
 */
namespace QUASALIA.B3ClientService.Tasks.UpdateLoad
{
    using System.Collections.Generic;
    using System.Linq;
    using Forks.EnterpriseServices.BusinessInterfaces;
    using Forks.EnterpriseServices.DomainObjects2;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using Forks.EnterpriseServices.SqlDoms;
    using System.Data;
    using FendaVan.WebPluginFramework.QUASALIAClients;
    using FendaVan.WebPluginFramework;
    using System.Web.Script.Serialization;

    public static class UploadSecondOrder
    {
        public static void Execute(string uri)
        {
            var serializer = new JavaScriptSerializer();
            var needsync = GetAllNeedSyncBill();
            var groups = needsync.GroupBy(x => x.Item3);
            foreach (var groupItem in groups)
            {
                var client = new QUASALIAClient(uri, groupItem.Key);
                foreach (var item in groupItem)
                {
                    using (var trans = new TransactionContext())
                    {
                        // The payload is the pair of OrderDetail_ID and HotFadeNumber, taken from
                        // Item1 and Item2.
                        var data = serializer.Serialize(new CTuple<long, int>(item.Item1, item.Item2));
                        // If this call throws, SetSyncd is skipped and the commit never runs, so
                        // the row is retried next run.
                        client.Call("/MainSystem/B3ButcherManage/Rpcs/ButcherOrderRpc/UpdateHotFadeNumber", data);
                        // Item4 and Item5 are the ID and RowVersion selected last by the query; a
                        // stale version matches no row and leaves it unsynced.
                        SetSyncd(trans.Session, item.Item4, item.Item5);
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// 结果集为 OrderDetail_ID, HotFadeNumber, Creator, ID，RowVersion
        /// </summary>
        private static List<System.Tuple<long, int, string, long, int>> GetAllNeedSyncBill()
        {
            JoinAlias jDet = new JoinAlias(typeof(BO.SecondOrder));
            JoinAlias jDetH = new JoinAlias(typeof(BO.OrderDetail));
            DQueryDom dom = new DQueryDom(jDet);
            dom.From.AddJoin(JoinType.Join, new DQDmoSource(jDetH),
                DQCondition.EQ(jDet, "OrderDetail_ID", jDetH, "ID"));
            dom.Columns.Add(DQSelectColumn.Field("OrderDetail_ID"));
            dom.Columns.Add(DQSelectColumn.Field("HotFadeNumber"));
            // Creator comes from the joined order detail, which decides the identity used for the
            // upload.
            dom.Columns.Add(DQSelectColumn.Field("Creator", jDetH));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("RowVersion"));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("OrderDetail_ID"));
            dom.Where.Conditions.Add(DQCondition.And(
                DQCondition.IsNotNull(DQExpression.Field(jDetH, "B3ID")),
                DQCondition.EQ(jDet, "IsOk", true),
                DQCondition.EQ(jDet, "Sync", false)
                ));
            return dom.EExecuteList<long, int, string, long, int>();
        }

        private static void SetSyncd(IDmoSession session, long id, int rowVersion)
        {
            var dom = new DQUpdateDom(typeof(BO.SecondOrder));
            dom.Columns.Add(new DQUpdateColumn("Sync", true));
            dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("ID", id),
                DQCondition.EQ("RowVersion", rowVersion)));
            session.ExecuteNonQuery(dom);
        }
    }
}
