/*
 * Defines the transfer shape for TrunksIousOutInStoreRecord and the RPC endpoints that create,
 * weigh, update, delete and list these records. A record starts unsubmitted through SimpleInsert,
 * and SetWeight stores its weight and marks it submitted in one update. GetUnSubmitList treats a
 * null IsSubmited the same as false, while GetSubmitedList returns at most 50 submitted rows. Both
 * lists return JSON built from a fixed set of selected columns.
 */
using System;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3ClientService.Rpcs;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.SqlDoms;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc.TrunksIousOutInStoreRecord_
{
    [Serializable]
    [DFClass]
    public class TrunksIousOutInStoreRecordDto : ClientSyncBaseDto
    {
        /// <summary>
        /// Number starts at 1, so JSON that omits Number still deserializes with a count of 1.
        /// </summary>
        private int mNumber = 1;
        public string BarCode { get; set; }
        public long? Goods_ID { get; set; }
        public string Goods_Name { get; set; }
        public int Number { get { return mNumber; } set { mNumber = value; } }
        public decimal? Weight { get; set; }
        public string CarcassStatus { get; set; }
    }

    [Rpc]
    public static class TrunksIousOutInStoreRecordRpc
    {
        /// <summary>
        /// 获得未提交的登记信息
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static string GetUnSubmitList()
        {
            var q = new DQueryDom(new JoinAlias(typeof(TrunksIousOutInStoreRecord)));
            // Null and false both count as unsubmitted, so rows saved without the flag still
            // appear in this list.
            q.Where.Conditions.Add(DQCondition.Or(
                DQCondition.IsNull(DQExpression.Field("IsSubmited")),
                DQCondition.EQ("IsSubmited", false)));
            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));

            // Only these six columns are selected into the objects that get serialized.
            var list = q.EExecuteDmoList<TrunksIousOutInStoreRecord>("ID", "BarCode", "Goods_Name", "Number", "Weight", "LossWeight");
            return JsonConvert.SerializeObject(list); 
        }

        /// <summary>
        /// 获得前50条已提交的历史纪录
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static string GetSubmitedList()
        {
            var q = new DQueryDom(new JoinAlias(typeof(TrunksIousOutInStoreRecord)));
            q.Where.Conditions.Add(DQCondition.EQ("IsSubmited", true));
            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            // Limits the result to 50 rows, taken in the order set by the line above.
            q.Range = SelectRange.Top(50);
            var list = q.EExecuteDmoList<TrunksIousOutInStoreRecord>("ID", "BarCode", "Goods_Name", "Number", "Weight", "LossWeight");
            return JsonConvert.SerializeObject(list);
        }

        /// <summary>
        /// 设定肉件重量后，该记录为已提交状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        [Rpc]
        public static long SetWeight(long id, decimal weight)
        {
            var q = new DQUpdateDom(typeof(TrunksIousOutInStoreRecord));
            // One UPDATE sets the weight and the submitted flag together, so a weighed record
            // moves from the unsubmitted list to the submitted list in a single step; an unknown
            // id updates nothing, yet the method still returns that id.
            q.Columns.Add(new DQUpdateColumn("Weight", weight));
            q.Columns.Add(new DQUpdateColumn("IsSubmited", true));
            q.Where.Conditions.Add(DQCondition.EQ("ID", id));
            q.EExecute();
            return id;
        }

        /// <summary>
        /// 上传客户端记录
        /// </summary>
        [Rpc]
        public static long Insert(string json)
        {
            var client = JsonConvert.DeserializeObject<TrunksIousOutInStoreRecordDto>(json);

            using (var session = Dmo.NewSession())
            {
                var serverDmo = new TrunksIousOutInStoreRecord();
                // The new server object is filled from the DTO, with ID, B3_ID and CreateTime
                // passed as the names to leave out.
                DmoUtil.CopyDmoFields(client, serverDmo, "ID", "B3_ID", "CreateTime");
                session.Insert(serverDmo);
                session.Commit();
                return serverDmo.ID;
            }
        }

        /// <summary>
        /// 客户端扫描录入
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static long SimpleInsert(long goodsId, string goodsName, string barCode)
        {
            using (var session = Dmo.NewSession())
            {
                var item = new TrunksIousOutInStoreRecord();
                item.Goods_ID = goodsId; item.Goods_Name = goodsName; 
                // IsSubmited is set to false explicitly; Weight stays unset here until SetWeight
                // fills it.
                item.BarCode = barCode; item.IsSubmited = false;
                session.Insert(item);         
                session.Commit();
                return item.ID;
            }
        }

        /// <summary>
        /// 上传客户端记录
        /// </summary>
        [Rpc]
        public static int Update(string json)
        {
            var client = JsonConvert.DeserializeObject<TrunksIousOutInStoreRecordDto>(json);

            using (var session = Dmo.NewSession())
            {
                // A null Service_ID falls back to loading ID 0.
                var serverDmo = session.Load(new DmoIdentity(typeof(TrunksIousOutInStoreRecord), client.Service_ID ?? 0));
                DmoUtil.CopyDmoFields(client, serverDmo, "ID", "B3_ID", "CreateTime");
                session.Update(serverDmo);
                session.Commit();
            }
            return 1;
        }


        [Rpc]
        public static int Delete(long id)
        {
            // Deletes by ID without loading the object first; the method returns 1 even if no row
            // matches.
            var d = new DQDeleteDom(typeof(TrunksIousOutInStoreRecord));
            d.Where.Conditions.Add(DQCondition.EQ("ID", id));
            using (var session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(d);
                session.Commit();
            }
            return 1;
        }
    }
}
