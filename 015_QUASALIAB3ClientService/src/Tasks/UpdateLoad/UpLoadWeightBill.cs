/*
 * Pushes weight bills not yet marked Sync to a remote RPC service, with one transaction per bill.
 * Soft-deleted bills are deleted remotely if they have a B3ID, then purged locally together with
 * their child tables. Other bills are serialized with their detail, farmer and sanction rows and
 * sent to UpdateOrInsert. The reply's ID and per-sanction money are then written back, and child
 * rows flagged DeleteState are physically removed. The bill is marked synced only if its
 * RowVersion still matches the value loaded at the start, so a bill edited during the call stays
 * queued for the next run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3ClientService.RpcBO;
using Forks.EnterpriseServices.JsonRpc;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework.QUASALIAClients;
using System.Web.Script.Serialization;



namespace QUASALIA.B3ClientService.Tasks.UpdateLoad
{
    /// <summary>
    /// 交售过磅单
    /// </summary>
    public static class UpLoadWeightBill
    {
        /// <summary>
        /// Bills are handled in ascending ID order. An exception from the RPC or the database skips
        /// the commit and propagates out of the loop, so the remaining bills wait for the next run.
        /// </summary>
        public static void Execute(string uri)
        {
            var serializer = new JavaScriptSerializer();
            var bills = GetAllNeedSyncBill();

            foreach (var bill in bills)
            {
                // A new client is built for each bill, passing the bill's Creator along with the
                // uri.
                var client = new QUASALIAClient(uri,bill.Creator);
                var session = new Forks.EnterpriseServices.BusinessInterfaces.TransactionContext();
                try
                {
                    if (bill.DeleteState)
                    {
                        // The remote delete is called only when the bill was uploaded before and
                        // has a B3ID; the local rows are removed either way.
                        if (bill.B3ID.HasValue) client.Call<int>("/MainSystem/B3ButcherManage/Rpcs/WeighBillRpc/Delete", bill.B3ID.Value);
                        Delete(bill.ID, session.Session as IDmoSession);
                        session.Commit();
                        continue;
                    }

                    var rpcJson = serializer.Serialize(CreateRpcWeightBill(bill));
                    var backInfoString = client.Call<string>("/MainSystem/B3ButcherManage/Rpcs/WeighBillRpc/UpdateOrInsert", rpcJson);
                    var backInfo = serializer.Deserialize<BackInfo>(backInfoString);

                    // Deleted child rows were already sent as D_* ID lists in the payload, so they
                    // are purged only after the remote call returned.
                    ClearDetails(bill.ID, session.Session);
                    
                    //设置主数据的B3ID
                    bill.B3ID = backInfo.ID;
                    // The money returned for each sanction overwrites the local sanction rows
                    // before the total is computed.
                    FillSanctionMoney(session.Session, bill.ID, backInfo.SectionDetails);


                    decimal master = 0;
                    // The total treats null amounts as zero; for example, 50, null and 20.5 give
                    // 70.5, and a null list gives 0.
                    if (backInfo.SectionDetails != null) master = backInfo.SectionDetails.Sum(x => x.Item2 ?? 0);

                    //把处罚总金额和B3ID保存到主数据上
                    SetBackInfoToBill(bill.ID, bill.B3ID.Value, master, session.Session);

                    // If the bill was edited after loading, its RowVersion differs and no row
                    // matches, so Sync stays false and the bill is sent again next run.
                    SetBillAsSync(bill.ID, bill.RowVersion, session.Session);
                    //提交事务
                    session.Commit();
                }
                finally
                {
                    if (session != null)
                        session.Dispose();
                }
                
            }
        }

        /// <summary>
        /// Sets Money to Item2, which may be null, on each live sanction row of the bill whose
        /// Sanction_ID equals Item1. A pair with no matching row updates nothing.
        /// </summary>
        private static void FillSanctionMoney(IDmoSession session,long billID,List<CTuple<long,decimal?>> sanctions)
        {
            if (sanctions == null) return;

            foreach (var sectionMoney in sanctions)
            {
                var dom = new DQUpdateDom(typeof(WeightBill_SanctionDetail));
                dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("WeightBill_ID", billID), DQCondition.EQ("DeleteState", false),
                    DQCondition.EQ("Sanction_ID", sectionMoney.Item1)));
                dom.Columns.Add(new DQUpdateColumn("Money", sectionMoney.Item2));
                session.ExecuteNonQuery(dom);
            }
        }

        /// <summary>
        /// Soft-deleted bills are included, because Execute needs them to pass deletions on.
        /// </summary>
        private static IEnumerable<WeightBill> GetAllNeedSyncBill()
        {
            var query = new DmoQuery(typeof(WeightBill));
            query.Where.Conditions.Add(DQCondition.EQ("Sync", false));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            return query.EExecuteList().Cast<WeightBill>();
        }

        /// <summary>
        /// Bill fields are copied onto SWeightBill, live child rows are copied into the S* arrays,
        /// and rows flagged DeleteState are sent only as D_* ID arrays. House detail rows are not
        /// part of the payload.
        /// </summary>
        private static RpcWeightBill CreateRpcWeightBill(WeightBill bill)
        {
            var result = new RpcWeightBill();

            result.Bill = new SWeightBill();
            QUASALIA.B3Frameworks.Utils.DmoUtil.CopyDmoFields(bill, result.Bill);

            var details = GetDetails<WeightBill_Detail>(bill.ID);
            result.Details = details.Where(x => !x.DeleteState).Select(x =>
            {
                var dmo = new SWeightBill_Detail();
                QUASALIA.B3Frameworks.Utils.DmoUtil.CopyDmoFields(x, dmo);
                return dmo;
            }).ToArray();
            // Every detail takes the bill's HouseNames as its LiveColonyHouse_Name, replacing
            // whatever value was copied.
            foreach (var item in result.Details) item.LiveColonyHouse_Name = bill.HouseNames;
            result.D_Details = details.Where(x => x.DeleteState).Select(x => x.ID).ToArray();

            var farmers = GetDetails<WeightBill_FarmerDetail>(bill.ID);
            result.FarmerDetails = farmers.Where(x => !x.DeleteState).Select(x =>
            {
                var dmo = new SWeightBill_FarmerDetail();
                QUASALIA.B3Frameworks.Utils.DmoUtil.CopyDmoFields(x, dmo);
                return dmo;
            }).ToArray();
            result.D_FarmerDetails = farmers.Where(x => x.DeleteState).Select(x => x.ID).ToArray();

            var sanctions = GetDetails<WeightBill_SanctionDetail>(bill.ID);
            result.SanctionDetails = sanctions.Where(x => !x.DeleteState).Select(x =>
            {
                var dmo = new SWeightBill_SanctionDetail();
                QUASALIA.B3Frameworks.Utils.DmoUtil.CopyDmoFields(x, dmo);
                return dmo;
            }).ToArray();
            result.D_SanctionDetails = sanctions.Where(x => x.DeleteState).Select(x => x.ID).ToArray();

            return result;
        }


        #region 数据库操作



        /// <summary>
        /// Removes the bill row and all rows of its four child types, whatever their DeleteState.
        /// </summary>
        public static void Delete(long id, IDmoSession session)
        {
            Delete<WeightBill>("ID", id, session);
            Delete<WeightBill_Detail>("WeightBill_ID", id, session);
            Delete<WeightBill_FarmerDetail>("WeightBill_ID", id, session);
            Delete<WeightBill_HouseDetail>("WeightBill_ID", id, session);
            Delete<WeightBill_SanctionDetail>("WeightBill_ID", id, session);
        }

        /// <summary>
        /// Physically deletes rows of T where key equals value; with withDeleteState set, only rows
        /// also flagged DeleteState true are deleted.
        /// </summary>
        private static void Delete<T>(string key, long value, IDmoSession session, bool withDeleteState = false) where T : SyncBase
        {
            var domDelete = new DQDeleteDom(typeof(T));
            domDelete.Where.Conditions.Add(DQCondition.EQ(key, value));
            if (withDeleteState) domDelete.Where.Conditions.Add(DQCondition.EQ("DeleteState", true));
            session.ExecuteNonQuery(domDelete);
        }

        //删除子表中的删除项
        private static void ClearDetails(long mainID, IDmoSession session)
        {
            Delete<WeightBill_Detail>("WeightBill_ID", mainID, session, true);
            Delete<WeightBill_FarmerDetail>("WeightBill_ID", mainID, session, true);
            Delete<WeightBill_HouseDetail>("WeightBill_ID", mainID, session, true);
            Delete<WeightBill_SanctionDetail>("WeightBill_ID", mainID, session, true);
        }

        /// <summary>
        /// Matches on ID alone, with no RowVersion condition.
        /// </summary>
        private static void SetBackInfoToBill(long id, long B3ID, decimal money, IDmoSession session)
        {
            DQUpdateDom dom = new DQUpdateDom(typeof(WeightBill));
            dom.Columns.Add(new DQUpdateColumn("B3ID", B3ID));
            dom.Columns.Add(new DQUpdateColumn("SanctionMoney", money));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", id));
            session.ExecuteNonQuery(dom);
        }

        private static void SetBillAsSync(long id, int rowVersion, IDmoSession session)
        {
            DQUpdateDom dom = new DQUpdateDom(typeof(WeightBill));
            dom.Columns.Add(new DQUpdateColumn("Sync", true));
            dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("ID", id), DQCondition.EQ("RowVersion", rowVersion)));
            session.ExecuteNonQuery(dom);
        }

        /// <summary>
        /// Returns every child row of the bill, deleted or not, and callers split them by
        /// DeleteState.
        /// </summary>
        private static IEnumerable<T> GetDetails<T>(long id)
        {
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.EQ("WeightBill_ID", id));
            return query.EExecuteList().Cast<T>();
        }

        

        #endregion
    }

    /// <summary>
    /// Shape of the UpdateOrInsert reply: the remote ID plus (sanction ID, money) pairs.
    /// SectionDetails may be null.
    /// </summary>
    internal class BackInfo
    {
        public long ID { get; set; }
        public List<CTuple<long, decimal?>> SectionDetails{get;set;}
    }

}
