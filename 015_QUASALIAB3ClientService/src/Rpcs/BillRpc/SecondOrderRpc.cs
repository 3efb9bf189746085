/*
 * Handles the RPC calls that record the second split of each order detail: listing the day's
 * orders with their split state, adding and removing split detail rows, marking a split finished,
 * and reading its details. A SecondOrder row is the master for one OrderDetail and holds the
 * running HotFadeNumber; SecondOrder_Detail rows point to it by SecondOrder_ID. InsertDetail
 * creates the master on the first detail. Later inserts and deletes shift HotFadeNumber by the
 * detail's Number through UpdateMainNumber, which also clears Sync and bumps RowVersion.
 * InsertDetail and SetFinish call CheckOrderDelete before writing anything, and each write RPC
 * commits once at the end.
 */
using QUASALIA.B3ClientService.BO;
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
    public static class SecondOrderRpc
    {
        /// <summary>
        /// One static instance is shared by every method here for both deserializing and
        /// serializing.
        /// </summary>
        private static JavaScriptSerializer serializer = new JavaScriptSerializer();
        /// <summary>
        /// 同步二次分割
        /// </summary>
        /// <returns></returns>
        [Rpc]
        public static string SyncSecondOrder(System.DateTime date)
        {
            // The query starts from OrderDetail and left-joins SecondOrder, so orders that were
            // never split still appear, with null split columns.
            JoinAlias da = new JoinAlias(typeof(OrderDetail));
            JoinAlias sda = new JoinAlias(typeof(SecondOrder));
            DQueryDom query = new DQueryDom(da);
            query.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(sda), DQCondition.EQ(da, "ID", sda, "OrderDetail_ID"));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.EQ("Date", date)));
            // Keeps orders with no SecondOrder (null FinishGrade) or with FinishGrade false; rows
            // with FinishGrade true are left out.
            query.Where.Conditions.Add(DQCondition.Or(DQCondition.IsNull(DQExpression.Field(sda, "FinishGrade")), DQCondition.EQ(sda, "FinishGrade", false))); //本地有分割完的等级直接分割完
            // The reader below reads columns 0 to 6 by position, so this column order must match
            // the parse block.
            query.Columns.Add(DQSelectColumn.Field("ID", da));
            query.Columns.Add(DQSelectColumn.Field("ID", sda));
            query.Columns.Add(DQSelectColumn.Field("Order", da));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber", da));
            query.Columns.Add(DQSelectColumn.Field("HotFadeNumber", sda));
            query.Columns.Add(DQSelectColumn.Field("IsOk", sda));
            query.Columns.Add(DQSelectColumn.Field("Finish", sda));

            query.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("OrderState", 10));//只需要已同步的

            List<SecondOrder> list = new List<SecondOrder>();

            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            using (var dataReader = session.ExecuteReader(query))
            {
                while (dataReader.Read())
                {
                    SecondOrder info = new SecondOrder();
                    // The object is added to the list before its fields are filled. The list holds
                    // the same reference, so the assignments below still show in the result.
                    list.Add(info);

                    #region parse
                    info.OrderDetail_ID = (long)dataReader[0];
                    // ID 0 marks an order with no master yet, which is the value InsertDetail and
                    // SetFinish treat as "create the master".
                    info.ID = (long?)dataReader[1] ?? 0;
                    info.Order = (int)dataReader[2];
                    info.PlanNumber = (int)dataReader[3];
                    // Null split columns from the left join default to 0 and false.
                    info.HotFadeNumber = (int?)dataReader[4] ?? 0;
                    info.IsOk = (bool?)dataReader[5] ?? false;
                    info.Finish = (bool?)dataReader[6] ?? false;
                    #endregion
                }
            }

            return serializer.Serialize(list);
        }

        /// <summary>
        /// 插入二次分割详细数据，返回主id
        /// </summary>
        /// <param name="json"></param>
        /// <param name="mainJson"></param>
        /// <param name="orderDetailID"></param>
        /// <returns></returns>
        [Rpc]
        public static long InsertDetail(string json, string mainJson, long orderDetailID)
        {
            json = ConvertUtil.ESerializeDateTime(json);
            SecondOrder_Detail info = serializer.Deserialize<SecondOrder_Detail>(json);

            // CheckOrderDelete runs first inside the session, so its exception aborts the call
            // before any insert or Commit.
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                //检查是否被删除
                CheckOrderDelete(session, orderDetailID);

                // SecondOrder_ID 0 marks the first detail. The master is built from mainJson,
                // stamped, marked IsOk and inserted, and its ID links the detail; its
                // HotFadeNumber is whatever mainJson carries. Otherwise the master's HotFadeNumber
                // grows by info.Number, so a master at 12 plus a detail of 3 becomes 15.
                if (info.SecondOrder_ID == 0)
                {
                    mainJson = ConvertUtil.ESerializeDateTime(mainJson);
                    var mainInfo = serializer.Deserialize<SecondOrder>(mainJson);
                    mainInfo.ModifyTime = System.DateTime.Now;
                    mainInfo.IsOk = true; //插入详细表数据
                    session.Insert(mainInfo);

                    info.SecondOrder_ID = mainInfo.ID;
                    // Flags the OrderDetail named by the master's OrderDetail_ID from mainJson,
                    // not by the orderDetailID parameter.
                    UpdateOrderDetailHasSecondarySplit(session, mainInfo.OrderDetail_ID);
                }
                else
                    UpdateMainNumber(session, info.SecondOrder_ID, info.Number);

                // The detail is inserted only after SecondOrder_ID is set, whether it was freshly
                // created or passed in.
                session.Insert(info);
                session.Commit();
            }

            // Returns the master ID, which the caller can send as SecondOrder_ID on later details
            // so they take the update branch.
            return info.SecondOrder_ID;
        }

        /// <summary>
        /// Sets SecondarySplit to true on one OrderDetail with a single UPDATE, without loading the
        /// row; it runs when a master is created and when a split is finished.
        /// </summary>
        private static void UpdateOrderDetailHasSecondarySplit(IDmoSession session, long id)
        {
            DQUpdateDom query = new DQUpdateDom(typeof(OrderDetail));
            query.Columns.Add(new DQUpdateColumn("SecondarySplit", true));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));
            session.ExecuteNonQuery(query);
        }

        /// <summary>
        /// 删除二次分割详细数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Rpc]
        public static int DeleteDetail(long id, long mainID, int number)
        {
            // Deletes the detail by ID, then lowers the master's HotFadeNumber by number. That
            // count comes from the caller and is not read from the deleted row: a master at 15
            // with a detail of 3 removed drops to 12.
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                DQDeleteDom query = new DQDeleteDom(typeof(SecondOrder_Detail));
                query.Where.Conditions.Add(DQCondition.EQ("ID", id));
                session.ExecuteNonQuery(query);
                UpdateMainNumber(session, mainID, -number);

                session.Commit();
            }

            return 1;
        }

        /// <summary>
        /// 更新 主表的块数
        /// </summary>
        /// <param name="session"></param>
        /// <param name="id"></param>
        /// <param name="number"></param>
        private static void UpdateMainNumber(IDmoSession session, long id, int number)
        {
            // HotFadeNumber is changed inside the SQL UPDATE as field plus number. That is
            // positive from InsertDetail and negative from DeleteDetail, and it is applied to the
            // stored value rather than to a value read earlier.
            DQUpdateDom query = new DQUpdateDom(typeof(SecondOrder));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));
            // Clearing Sync and adding 1 to RowVersion mark the master as changed; SetFinish makes
            // the same three changes on its update path.
            query.Columns.Add(new DQUpdateColumn("Sync", false));
            query.Columns.Add(new DQUpdateColumn("ModifyTime", System.DateTime.Now));
            query.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
            query.Columns.Add(new DQUpdateColumn("HotFadeNumber", DQExpression.Add(DQExpression.Field("HotFadeNumber"), DQExpression.Value(number))));

            session.ExecuteNonQuery(query);
        }

        /// <summary>
        /// 完成二次分割，id为master表的id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="orderDetailID"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        [Rpc]
        public static long SetFinish(long id, long orderDetailID, string json)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                //检查是否被删除
                CheckOrderDelete(session, orderDetailID);

                // id 0 means no master yet. One is built from json, marked IsOk and Finish, and
                // inserted, and its new ID replaces id so the return value names it.
                if (id == 0) //还没有二次分级
                {
                    var secondOrder = serializer.Deserialize<SecondOrder>(json);
                    secondOrder.ModifyTime = System.DateTime.Now;
                    secondOrder.IsOk = true;//插入详细表数据
                    secondOrder.Finish = true; //完成二次分级
                    session.Insert(secondOrder);
                    id = secondOrder.ID;
                }
                else //生成过二次分割保存，插入master表的数据
                {
                    // With an existing master, it is updated in place by ID without loading it;
                    // HotFadeNumber is left as it is.
                    DQUpdateDom query = new DQUpdateDom(typeof(SecondOrder));
                    query.Where.Conditions.Add(DQCondition.EQ("ID", id));
                    query.Columns.Add(new DQUpdateColumn("Sync", false));
                    query.Columns.Add(new DQUpdateColumn("ModifyTime", System.DateTime.Now));
                    query.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
                    query.Columns.Add(new DQUpdateColumn("IsOk", true));//插入详细表数据
                    query.Columns.Add(new DQUpdateColumn("Finish", true)); //完成二次分级
                    session.ExecuteNonQuery(query);
                }

                // Both paths end by flagging the OrderDetail named by orderDetailID as
                // SecondarySplit.
                UpdateOrderDetailHasSecondarySplit(session, orderDetailID);
                session.Commit();
                return id;
            }
        }

        /// <summary>
        /// 获取二次分割明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Rpc]
        public static string GetSecondOrderDetails(long id)
        {
            // Returns all details of one master; an ID with no details gives an empty JSON array.
            DmoQuery query = new DmoQuery(typeof(SecondOrder_Detail));
            query.Where.Conditions.Add(DQCondition.EQ("SecondOrder_ID", id));
            var list = query.EExecuteList().Cast<SecondOrder_Detail>().ToList();

            return serializer.Serialize(list);
        }

        /// <summary>
        /// 检查OrderDetail是否被删除
        /// </summary>
        /// <param name="session"></param>
        /// <param name="id"></param>
        private static void CheckOrderDelete(IDmoSession session, long id)
        {
            // A missing OrderDetail gives null, which ?? true treats as deleted, so both a deleted
            // row and a missing one throw.
            bool isDeleted = session.GetDmoPropertyByID<bool?>(typeof(OrderDetail), "DeleteState", id) ?? true;
            if (isDeleted) //删除时直接返回
                throw new System.Exception("您正在操作的排宰顺序已被重新排序");
        }
    }
}
