/*
 * Uploads unsynced order details that belong to a weigh bill and writes the remote IDs back into
 * the local rows. Local rows marked deleted that never got a B3ID are purged first, in their own
 * committed session. The rest are grouped by date and accounting unit, oldest date first. Each
 * group goes out in one call: live rows as details and deleted rows as their B3IDs. One
 * transaction per group then removes the deleted rows, stores the returned IDs and flags each row
 * synced.
 */
namespace QUASALIA.B3ClientService.Tasks.UpdateLoad
{
    using FendaVan.WebPluginFramework;
    using FendaVan.WebPluginFramework.QUASALIAClients;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using System.Collections.Generic;
    using System.Collections;
    using Forks.EnterpriseServices.DomainObjects2;
    using System.Data;
    using System.Linq;
    using System.Web.Script.Serialization;
    using QUASALIA.B3ClientService.RpcBO;
    using QUASALIA.B3Frameworks.Utils;
    using Forks.EnterpriseServices.BusinessInterfaces;

    public static class UploadOrderDetail
    {
        public static void Execute(string uri)
        {
            var serializer = new JavaScriptSerializer();
            DeleteUnSyncDeleteData();
            var needsync = GetAllNeedSyncBill();
            var groups = from x in needsync
                         group x by new { x.Date, x.AccountingUnit_ID } into t
                         orderby t.Key.Date
                         select t;
            foreach (var item in groups)
            {
                // The group's client acts as the creator of its first row; creators of the other
                // rows in the group are not looked at.
                var creator = item.First().Creator;
                var client = new QUASALIAClient(uri, creator);
                using (var trans = new TransactionContext())
                {
                    var upload = new RpcOrderBill();
                    upload.AccountingUnit_ID = item.Key.AccountingUnit_ID;
                    upload.Date = item.Key.Date;
                    List<SOrderDetail> sDets = new List<SOrderDetail>();
                    var deletes = new List<long>();
                    foreach (BO.OrderDetail dmo in item)
                    {
                        if (dmo.DeleteState)
                        {
                            // The purge in DeleteUnSyncDeleteData has already removed deleted rows
                            // without a B3ID, so rows reaching here are expected to carry one;
                            // Value throws if it is null.
                            deletes.Add(dmo.B3ID.Value);
                        }
                        else
                        {
                            var sDet = new SOrderDetail();
                            DmoUtil.CopyDmoFields(dmo, sDet);
                            sDets.Add(sDet);
                        }
                    }
                    upload.Details = sDets.ToArray();
                    upload.DeleteIDs = deletes.ToArray();
                    var dd = serializer.Serialize(upload);
                    var returnResult = client.Call<string>("/MainSystem/B3ButcherManage/Rpcs/ButcherOrderRpc/UpdateOrInsert", dd);
                    // Each returned triple is read by Update as local ID, B3ID, B3MainID.
                    var updates = serializer.Deserialize<List<CTuple<long, long, long>>>(returnResult);
                    if (deletes.Any())
                        ClearDetails(deletes, trans.Session);
                    foreach (var theItem in updates)
                    {
                        Update(theItem, trans.Session);
                    }
                    foreach (BO.OrderDetail dmo in item)
                    {
                        // The guard uses the RowVersion loaded by the query: a row edited since
                        // then is not flagged and is sent again next run.
                        SetItemAsSync(trans.Session, dmo.ID, dmo.RowVersion);
                    }
                    // Local changes for this group are committed only here, after the remote call
                    // has already run.
                    trans.Commit();
                }
            }
        }

        private static void DeleteUnSyncDeleteData()
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                var dom = new DQDeleteDom(typeof(BO.OrderDetail));
                dom.Where.Conditions.Add(DQCondition.And(DQCondition.IsNull(DQExpression.Field("B3ID")),
                    DQCondition.EQ("DeleteState", true)));
                session.ExecuteNonQuery(dom);
                session.Commit();
            }
        }

        private static IEnumerable<BO.OrderDetail> GetAllNeedSyncBill()
        {
            var dom = new DmoQuery(typeof(BO.OrderDetail));
            dom.Where.Conditions.Add(DQCondition.And(
                DQCondition.IsNotNull(DQExpression.Field("B3WeighBill_ID")),
                DQCondition.EQ("Sync", false)
                ));
            return dom.EExecuteList().Cast<BO.OrderDetail>();
        }

        private static void ClearDetails(List<long> b3IDs, IDmoSession session)
        {
            var dom = new DQDeleteDom(typeof(BO.OrderDetail));
            // The B3ID list is turned into value expressions for an IN condition.
            dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("B3ID"), b3IDs.Select(x => DQExpression.Value(x)).ToArray() as IDQExpression[]));
            session.ExecuteNonQuery(dom);
        }

        private static void Update(CTuple<long, long, long> item, IDmoSession session)
        {
            var dom = new DQUpdateDom(typeof(BO.OrderDetail));
            dom.Columns.Add(new DQUpdateColumn("B3ID", item.Item2));
            dom.Columns.Add(new DQUpdateColumn("B3MainID", item.Item3));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", item.Item1));
            session.ExecuteNonQuery(dom);
        }

        /// <summary>
        /// Sets Sync only when both ID and RowVersion still match, so a concurrent edit leaves the
        /// row pending.
        /// </summary>
        private static void SetItemAsSync(IDmoSession session, long id, int rowVersion)
        {
            var dom = new DQUpdateDom(typeof(BO.OrderDetail));
            dom.Columns.Add(new DQUpdateColumn("Sync", true));
            dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("ID", id),
                DQCondition.EQ("RowVersion", rowVersion)));
            session.ExecuteNonQuery(dom);
        }
    }
}
