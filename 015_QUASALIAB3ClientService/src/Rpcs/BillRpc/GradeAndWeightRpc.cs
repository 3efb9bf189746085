/*
 * Serves the RPC calls for the grade-and-weight screens: per-order block counts taken from split
 * records, saving grade-and-weight detail rows, reading and saving BodyDiscontItem settings, and
 * listing orders for data confirmation. Read methods build a DQueryDom with joins and filters,
 * walk the rows with a data reader in a new session, and serialize the resulting list with one
 * shared JavaScriptSerializer. Write methods deserialize the incoming JSON, make their inserts,
 * updates or deletes in one transactional session, and commit once at the end.
 * UpdateOrInsertDetailOrDelete calls GetIDIfExist on its own session, so a new row becomes an
 * update when a row with the same SID is already stored.
 */
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3ClientService.RpcBO;
using QUASALIA.B3ClientService.Rpcs.RpcBO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class GradeAndWeightRpc
    {
        /// <summary>
        /// One static instance is shared by every method here, both to read incoming JSON and to
        /// write results.
        /// </summary>
        private static JavaScriptSerializer serializer = new JavaScriptSerializer();

        /// <summary>
        /// 获取等级打卡重量列表
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Rpc]
        public static string GetGradeAndWeightList(System.DateTime date, bool isTang)
        {
            // The query starts from SecondOrder and left-joins its OrderDetail, so each row is one
            // split record carrying its order's sequence and planned count.
            JoinAlias sda = new JoinAlias(typeof(SecondOrder));
            JoinAlias da = new JoinAlias(typeof(OrderDetail));
            DQueryDom query = new DQueryDom(sda);
            query.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(da),
                DQCondition.EQ(sda, "OrderDetail_ID", da, "ID"));
            // The reader below reads columns by index 0 to 3 in exactly this order, so adding or
            // moving a column here shifts every cast in the loop.
            query.Columns.Add(DQSelectColumn.Field("OrderDetail_ID"));
            query.Columns.Add(DQSelectColumn.Field("Order", da));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber", da));
            query.Columns.Add(DQSelectColumn.Field("HotFadeNumber"));
            // Only split records marked IsOk count, and only when their order detail is not
            // deleted, not dropped and falls on the given date.
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("IsOk", true),
                DQCondition.EQ(da, "DeleteState", false), DQCondition.EQ(da, "Date", date),
                DQCondition.EQ(da, "IsDrop", false)));

            List<GradeAndWeight> list = new List<GradeAndWeight>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            using (var dataReader = session.ExecuteReader(query))
            {
                while (dataReader.Read())
                {
                    GradeAndWeight info = new GradeAndWeight();
                    // Number starts as HotFadeNumber; when isTang is false it becomes PlanNumber
                    // minus HotFadeNumber. For example, with PlanNumber 50 and HotFadeNumber 12,
                    // isTang true gives 12 and false gives 38.
                    info.Number = (int)dataReader[3];
                    if (!isTang)
                    {
                        int PlanNumber = (int)dataReader[2];
                        info.Number = PlanNumber - info.Number;
                    }
                    // In the false branch, a fully split order (50 - 50) also comes out as 0 and
                    // is left out.
                    if (info.Number == 0) continue; //热退块，未完成二次分割的数据不计算，此时的值为0，则为该生产通知块未被二次分割，不进行统计
                    info.OrderDetail_ID = (long)dataReader[0];
                    info.Order = (int)dataReader[1];
                    list.Add(info);
                }
            }
            // An empty result is serialized as an empty JSON array.
            return serializer.Serialize(list);
        }

        /// <summary>
        /// 根据json增，删，改明细数据
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        [Rpc]
        public static long UpdateOrInsertDetailOrDelete(string json)
        {
            json = ConvertUtil.ESerializeDateTime(json);
            GradeAndWeight_Detail info = serializer.Deserialize<GradeAndWeight_Detail>(json);
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                // One of three paths is taken. A deleted flag deletes the row by ID, ID 0 means a
                // new row, and any other ID updates that row.
                if (info.IsDeleted)
                    session.Delete(new DmoIdentity(typeof(GradeAndWeight_Detail), info.ID));
                else
                {
                    if (info.ID == 0)
                    {
                        //新增，先判断是否已预置了数据
                        long? idIfExist = GetIDIfExist(session, info.SID);
                        // If a row for the same SID already exists, its ID is reused and the row
                        // is updated, so repeated saves for one SID do not add a second row.
                        if (idIfExist != null)
                        {
                            info.ID = idIfExist.Value;
                            session.Update(info);
                        }
                        else
                            session.Insert(info);
                    }
                    else
                        session.Update(info);
                }
                session.Commit();
                // The returned ID is whatever info.ID holds after the chosen path. That is the
                // caller's ID for a delete or update, the found ID when a preset row existed, or
                // the value Insert left on info.
                return info.ID;
            }
        }

        /// <summary>
        /// 根据sid获取产品编号数据是否已存在，存在则返回id
        /// </summary>
        /// <param name="session"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        private static long? GetIDIfExist(IDmoSession session, long sid)
        {
            // Looks up the ID of a GradeAndWeight_Detail row with the given SID; the caller takes
            // a null result as "no row yet".
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(GradeAndWeight_Detail)));
            query.Where.Conditions.Add(
                DQCondition.EQ("SID", sid)
                );

            query.Columns.Add(DQSelectColumn.Field("ID"));
            // Top(1) with no ordering means that if several rows share a SID, only one of their
            // IDs comes back, and nothing here fixes which one.
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);

            return query.EExecuteScalar<long?>(session);
        }

        /// <summary>
        /// 获取胴体折数列表
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static string GetBodyDiscontItemSetting()
        {
            // Loads every BodyDiscontItem with no filter and returns them all as one JSON array.
            DmoQuery query = new DmoQuery(typeof(BodyDiscontItem));
            var list = query.EExecuteList().Cast<BodyDiscontItem>().ToList();

            return serializer.Serialize(list);
        }

        /// <summary>
        /// 保存/修改胴体折数设置信息
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static int SaveBodyDiscontItemSetting(string json)
        {
            // The JSON is a list of pairs. Item1 is a BodyDiscontItem ID and Item2 is its
            // discount, which may be null.
            List<CTuple<long, decimal?>> discontList = serializer.Deserialize<List<CTuple<long, decimal?>>>(json);
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                foreach (CTuple<long, decimal?> bone in discontList)
                {
                    // Each pair becomes a new BodyDiscontRelate that carries only the item ID and
                    // the discount, and it is handed to AddUpdateOrInsert.
                    BodyDiscontRelate info = new BodyDiscontRelate();
                    info.BodyDiscontItem_ID = bone.Item1;
                    info.Discont = bone.Item2;
                    session.AddUpdateOrInsert(info);
                }
                session.Commit();
                // Returns 1 after the commit; an empty list still commits and returns 1.
                return 1;
            }
        }

        /// <summary>
        /// 获取数据核实列表
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Rpc]
        public static string GetDataConfirmList(System.DateTime date, int? order)
        {
            // This is the reverse of GetGradeAndWeightList. It starts from OrderDetail, so orders
            // without any SecondOrder still appear, with a null split count.
            JoinAlias da = new JoinAlias(typeof(OrderDetail));
            JoinAlias sda = new JoinAlias(typeof(SecondOrder));
            DQueryDom query = new DQueryDom(da);
            query.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(sda), DQCondition.EQ(da, "ID", sda, "OrderDetail_ID"));
            query.Columns.Add(DQSelectColumn.Field("Order"));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber"));
            query.Columns.Add(DQSelectColumn.Field("HotFadeNumber", sda));
            // Uses the same OrderState threshold of 10 that SyncSecondOrder uses for synced
            // orders.
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("Date", date), DQCondition.GreaterThanOrEqual("OrderState", 10), DQCondition.EQ("DeleteState", false)));
            // When order is given, the list narrows to that one sequence number.
            if (order != null)
                query.Where.Conditions.Add(DQCondition.EQ("Order", order));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("Order", true));

            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            using (var dataReader = session.ExecuteReader(query))
            {
                var list = new List<DataConfirmList>();
                while (dataReader.Read())
                {
                    // HotFadeNumber falls back to 0 when the left join found no SecondOrder.
                    list.Add(new DataConfirmList()
                    {
                        Order = (int)dataReader[0],
                        PlanNumber = (int)dataReader[1],
                        HotFadeNumber = (int?)dataReader[2] ?? 0
                    });
                }
                return serializer.Serialize(list);
            }
        }
    }
}
