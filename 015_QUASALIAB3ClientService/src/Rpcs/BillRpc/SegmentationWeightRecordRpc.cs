/*
 * Exposes RPC endpoints that store, change, delete and query segmentation weighing records, each
 * opening its own Dmo session or running a DQuery directly. Insert stamps the server time, saves
 * the record and, in the same session, saves a trace row built from it before one commit. Insert
 * and Update each serialize their callers through their own lock object, so an insert and an
 * update can still run at the same time. Query methods return JSON strings or a "sum,count" text
 * rather than typed results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework;
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3ClientService.Utils;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.JsonRpc;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    /// <summary>
    /// 客户端分割称重记录
    /// </summary>
    [Rpc]
    public static class SegmentationWeightRecordRpc
    {

        /// <summary>
        /// 获得某商品当天称重次数（强制产品批号）（重量，数量）
        /// </summary>
        [Rpc]
        public static string GetCountByNameAndBatch(long goodsId, string batch)
        {
            // Both stay at zero if the reader yields no row.
            var sum = (decimal)0;
            var count = 0;
            var q = new DQueryDom(new JoinAlias(typeof(SegmentationWeightRecord)));
            q.Columns.Add(DQSelectColumn.Sum("Weight"));
            q.Columns.Add(DQSelectColumn.Count("ID"));
            q.Where.Conditions.Add(DQCondition.EQ("Goods_ID", goodsId));
            q.Where.Conditions.Add(DQCondition.EQ("ProductBatch", batch));
            //时间为当天
            q.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("CreateTime", DateTime.Today));
            // The half-open range from today 00:00 up to but not including tomorrow 00:00 covers
            // the whole local day without counting the next midnight twice.
            q.Where.Conditions.Add(DQCondition.LessThan("CreateTime", DateTime.Today.AddDays(1)));
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(q))
            {
                if (reader.Read())
                {
                    sum = Convert.ToDecimal(reader[0]);
                    count = Convert.ToInt32(reader[1]);
                }
            }
            // Example: a sum of 12.5 over 3 rows gives "12.5,3", and a sum of 7 gives "7,3";
            // "#0.##" shows at most two decimals and always at least one integer digit.
            return (sum.ToString("#0.##")) + "," + count;
        }

        /// <summary>
        /// Shared by every Insert call, so only one insert runs at a time within this process.
        /// </summary>
        private static readonly object _insertObj = new object();

        /// <summary>
        /// 上传客户端分拣称重记录
        /// </summary>
        [Rpc]
        public static long Insert(string json)
        {
            lock (_insertObj)
            {
                var record = JsonConvert.DeserializeObject<SegmentationWeightRecord>(json);
                // The server clock replaces any client time; the trace copies this value as its
                // ProductTime, so it must be set before the trace is built.
                record.CreateTime = DateTime.Now;

                using (var session = Dmo.NewSession())
                {
                    session.Insert(record);

                    // The trace is inserted in the same session as the record, so the single
                    // Commit below saves both together.
                    var trace = GetSegmentationByPproductTrace(record);
                    SegmentationByPproductTraceBL.Insert(session, trace);

                    session.Commit();
                }
                // Returns the ID held by the record after the session has inserted and committed
                // it.
                return record.ID;
            }
        }

        /// <summary>
        /// This lock is separate from _insertObj: updates wait for each other but not for inserts.
        /// </summary>
        private static readonly object _updateObj = new object();

        /// <summary>
        /// 上传客户端分拣称重记录
        /// </summary>
        [Rpc]
        public static int Update(string json)
        {
            lock (_updateObj)
            {
                var client = JsonConvert.DeserializeObject<SegmentationWeightRecord_.SegmentationWeightRecordDto>(json);

                using (var session = Dmo.NewSession())
                {
                    // Service_ID carries the server-side key; a null value falls back to ID 0.
                    var serverDmo = session.Load(new DmoIdentity(typeof(SegmentationWeightRecord), client.Service_ID ?? 0));
                    // The client's fields are copied onto the loaded server object, with ID, B3_ID
                    // and CreateTime passed as the names to leave out.
                    DmoUtil.CopyDmoFields(client, serverDmo, "ID", "B3_ID", "CreateTime");

                    session.Update(serverDmo);
                    session.Commit();
                }
                return 1;
            }
        }

        [Rpc]
        public static int Delete(long id)
        {
            // Deletes by ID with a set-based statement, without loading the object first; the
            // method returns 1 whatever the delete affects.
            var delete = new DQDeleteDom(typeof(SegmentationWeightRecord));
            delete.Where.Conditions.Add(DQCondition.EQ("ID", id));
            using (var session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(delete);
                session.Commit();
            }

            return 1;
        }

        /// <summary>
        /// Builds the trace from the already time-stamped record but does not save it; Insert saves
        /// it in its own session.
        /// </summary>
        private static SegmentationByPproductTrace GetSegmentationByPproductTrace(SegmentationWeightRecord record)
        {
            var trace = new SegmentationByPproductTrace();
            trace.BarCode = record.BarCode;
            trace.Goods_ID = record.Goods_ID;
            trace.Goods_Name = record.Goods_Name;
            trace.Weight = record.Weight;
            trace.Goods_Spec = record.Goods_Spec;
            trace.ProductTime = record.CreateTime;
            return trace;
        }

        /// <summary>
        /// 获得系统入库回来的分拣数据
        /// </summary>
        [Rpc]
        public static string GetNotInStoreList()
        {
            var query = new DmoQuery(typeof(SegmentationWeightRecord));
            // Returns every record whose IsInStored is false, with no ID bound; SetInStored is
            // what removes records from this list.
            query.Where.Conditions.Add(DQCondition.EQ("IsInStored", false));
            var result = query.EExecuteList().Cast<SegmentationWeightRecord>().ToList();
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// (增量)获得系统入库回来的分拣数据
        /// </summary>
        [Rpc]
        public static string GetNotInStoreListByMaxId(long id)
        {
            var query = new DmoQuery(typeof(SegmentationWeightRecord));
            query.Where.Conditions.Add(DQCondition.EQ("IsInStored", false));
            // Only IDs strictly greater than the one passed in are returned, so a caller passing
            // the highest ID it already holds gets just the newer rows.
            query.Where.Conditions.Add(DQCondition.GreaterThan("ID", id));
            var result = query.EExecuteList().Cast<SegmentationWeightRecord>().ToList();
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// 设置分割称重已加工状态
        /// </summary>
        [Rpc]
        public static bool SetInStored(string json)
        {
            // Expects a JSON array of IDs: for example, "[3,7]" becomes an update that sets
            // IsInStored to true where ID is in (3, 7).
            var ids = JsonConvert.DeserializeObject<List<int>>(json);
            var param = ids.Select(x => DQExpression.Value(x)).ToArray();
            var uq = new DQUpdateDom(typeof(SegmentationWeightRecord));
            uq.Columns.Add(new DQUpdateColumn("IsInStored", true));
            uq.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"), param));
            uq.EExecute();
            // Returns true unconditionally once the update has run.
            return true;
        }
    }
}
