/*
 * Reads a butcher date's order details with their hot-fade counts as JSON, and splits part of an
 * order detail off into a new dropped order. InsertDropPig runs three steps in one session and
 * commits only after all of them pass. First it subtracts the number from the source PlanNumber.
 * Then, for type 0, it subtracts it from the linked SecondOrder's HotFadeNumber and logs a
 * negative detail row; for other types it only checks the available count. Last, it inserts the
 * new OrderDetail, its SecondOrder and, for type 0, a positive detail row. An exception in any
 * step skips the commit.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Script.Serialization;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using FendaVan.WebPluginFramework;

#endregion

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class DropPigRpc
    {
        [Rpc]
        public static string GetDropPigOrderList(DateTime butcherDate)
        {
            // OrderDetail is the root; the left join keeps order details that have no SecondOrder
            // row.
            var table1Alias = new JoinAlias(typeof (OrderDetail));
            var table2 = new JoinAlias(typeof (SecondOrder));
            var query = new DQueryDom(table1Alias);
            query.From.AddJoin(JoinType.Left, new DQDmoSource(table2),
                DQCondition.And(DQCondition.EQ(table1Alias, "ID", table2, "OrderDetail_ID")));
            query.Columns.Add(DQSelectColumn.Field("B3WeighBill_ID"));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("Order"));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber"));
            query.Columns.Add(DQSelectColumn.Field("HotFadeNumber", table2));
            query.Columns.Add(DQSelectColumn.Field("IsDrop"));
            ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.And(DQCondition.EQ("Date", butcherDate),
                DQCondition.EQ("DeleteState", false)));
            var list = new List<DropPigOrderList>();
            using (var session = Dmo.NewSession(0, SessionBehaviors.Const, IsolationLevel.ReadCommitted))
            using (var reader = session.ExecuteReader(query))
            {
                // Reader indices follow the column order added above. HotFadeNumber is null when
                // the join found no SecondOrder, and that is read as 0.
                while (reader.Read())
                {
                    var temp = new DropPigOrderList
                    {
                        B3WeighBill_ID = (long?) reader[0],
                        OrderDetail_ID = (long) reader[1],
                        Order = (int) reader[2],
                        PlanNumber = (int) reader[3],
                        HotFadeNumber = (int?) reader[4] ?? 0,
                        IsDrop = (bool) reader[5]
                    };

                    list.Add(temp);
                }
            }
            // Uses the shared static serializer declared at the end of the class.
            return serializer.Serialize(list);
        }

        [Rpc]
        public static int InsertDropPig(long orderId, int number, short type)
        {
            using (var session = Dmo.NewSession(0, SessionBehaviors.Const, IsolationLevel.ReadCommitted))
            {
                // Order matters: PlanNumber is reduced before SubtractHotFadeNumber runs its
                // checks, so for a non-zero type with no SecondOrder row, that check reads
                // PlanNumber after this decrement in the same session.
                SubtractPlanNumber(session, orderId, number);
                SubtractHotFadeNumber(session, orderId, number, type);
                var sOrder = InsertNewOrder(session, orderId, number, type);
                session.Commit();
                return sOrder;
            }
        }

        /// <summary>
        /// Decrements PlanNumber in SQL as PlanNumber minus number, clears Sync, stamps ModifyTime
        /// and adds 1 to RowVersion for the one row with this ID; nothing here checks the result
        /// against zero.
        /// </summary>
        private static void SubtractPlanNumber(IDmoSession session, long id, int number)
        {
            var query = new DQUpdateDom(typeof (OrderDetail));
            query.Columns.Add(
                new DQUpdateColumn("PlanNumber",
                    DQExpression.Subtract(DQExpression.Field("PlanNumber"), DQExpression.Value(number))));
            query.Columns.Add(new DQUpdateColumn("Sync", false));
            query.Columns.Add(new DQUpdateColumn("ModifyTime", DateTime.Now));
            query.Columns.Add(new DQUpdateColumn("RowVersion",
                DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
            ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.EQ("ID", id));
            session.ExecuteNonQuery(query);
        }

        private static void SubtractHotFadeNumber(IDmoSession session, long orderID, int number, short type)
        {
            var sInfo = GetSecondOrderInfo(session, orderID); //(Item1:ID,Item2:PlanNumber,Item3:HotFadeNumber)
            // Type 0 draws on the hot-fade count: it requires a SecondOrder row, checks there is
            // enough, updates the count and writes a log row.
            if (type == 0)
            {
                if (sInfo == null)
                    throw new Exception("没有烫褪头数");
                var num = sInfo.Item3;
                // A null HotFadeNumber skips this check. Example: HotFadeNumber 5 and number 3
                // pass and leave 2, while number 6 throws.
                if (num < number && num != null)
                    throw new Exception("烫褪头数不足");
                //1.二次分割表(BO_SecondOrder)减少HotFadeNumber值
                var query = new DQUpdateDom(typeof (SecondOrder));
                query.Columns.Add(
                    new DQUpdateColumn("HotFadeNumber",
                        DQExpression.Subtract(DQExpression.Field("HotFadeNumber"), DQExpression.Value(number))));
                query.Columns.Add(new DQUpdateColumn("Sync", false));
                query.Columns.Add(new DQUpdateColumn("ModifyTime", DateTime.Now));
                query.Columns.Add(new DQUpdateColumn("RowVersion",
                    DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
                ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.EQ("ID", sInfo.Item1.Value));
                session.ExecuteNonQuery(query);
                //2.增加二次分割待处理挂钩表一条记录(BO_SecondOrder_Detail)
                var record = new SecondOrder_Detail
                {
                    Number = -number,
                    SecondOrder_ID = sInfo.Item1.Value,
                    Time = DateTime.Now
                };
                session.Insert(record);
            }
            else
            {
                // Other types write nothing here and only check capacity. With a SecondOrder row,
                // the available count is PlanNumber minus HotFadeNumber, so 10 and 4 give 6, and a
                // number of 7 throws. Without one, the order detail's PlanNumber is used.
                var sNum = 0;
                if (sInfo == null)
                    sNum = InnerBLUtil.GetDmoPropertyByID<int>(session, typeof (OrderDetail), "PlanNumber", orderID);
                else
                    sNum = sInfo.Item2.Value - sInfo.Item3.Value;
                if (sNum < number)
                    throw new Exception("毛剥头数不足");
            }
        }

        /// <summary>
        /// Returns ID, PlanNumber and HotFadeNumber of the SecondOrder linked to the order detail;
        /// callers treat a null result as no such row.
        /// </summary>
        private static Tuple<long?, int?, int?> GetSecondOrderInfo(IDmoSession session, long orderID)
        {
            var query = new DQueryDom(new JoinAlias(typeof (SecondOrder)));
            ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.EQ("OrderDetail_ID", orderID));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber"));
            query.Columns.Add(DQSelectColumn.Field("HotFadeNumber"));
            return query.EExecuteScalar<long?, int?, int?>(session);
        }

        //返回新插入的序号Order
        private static int InsertNewOrder(IDmoSession session, long orderID, int number, short type)
        {
            // Loads the source row by ID, then copies its fields into a fresh OrderDetail using
            // the listed names; Date must come through, because the next step reads
            // newOrder.Date.Value.
            var oldOrder =
                InnerBLUtil.GetSingleDmo<OrderDetail>(session, new Tuple<string, object>("ID", orderID));
            var newOrder = new OrderDetail();
            DmoUtil.CopyDmoFields(oldOrder, newOrder, new[]
            {
                "B3MainID", "Order", "PlanNumber", "SecondarySplit",
                "OrderState", "IsDrop", "B3ID", "Sync", "ModifyTime", "ID"
            });
            // The new Order is one past the day's chosen maximum; PlanNumber is the split-off
            // number, and the order is marked as split, dropped and state 20.
            newOrder.Order = GetMaxOrder(session, newOrder.Date.Value) + 1;
            newOrder.PlanNumber = number;
            newOrder.SecondarySplit = true;
            newOrder.OrderState = 20;
            newOrder.IsDrop = true;
            newOrder.ModifyTime = DateTime.Now;
            session.Insert(newOrder); //新序号还没插入，必须用插入而不是整体插入

            // The new SecondOrder points to newOrder.ID, which the preceding Insert assigned. It
            // starts as finished, and it carries the moved heads as HotFadeNumber only for type 0.
            var s = new SecondOrder
            {
                Sync = false,
                ModifyTime = DateTime.Now,
                OrderDetail_ID = newOrder.ID,
                HotFadeNumber = type == 0 ? number : 0,
                IsOk = true,
                Finish = true,
                FinishGrade = true
            };
            session.Insert(s);
            // For type 0 this positive row balances the negative row written against the source
            // SecondOrder.
            if (type == 0)
            {
                var record = new SecondOrder_Detail
                {
                    Number = number,
                    SecondOrder_ID = s.ID,
                    Time = DateTime.Now
                };
                session.Insert(record);
            }
            // The Order number is returned to the caller of InsertDropPig.
            return newOrder.Order;
        }

        //查出当天最大的序号但是关联表是分割表的序号
        private static int GetMaxOrder(IDmoSession session, DateTime date)
        {
            // Groups the day's undeleted order details by IsDrop and takes the highest Order in
            // each group.
            var query = new DQueryDom(new JoinAlias(typeof (OrderDetail)));
            query.Columns.Add(DQSelectColumn.Field("IsDrop"));
            query.Columns.Add(DQSelectColumn.Max("Order", null));
            ((DQGroupCondition) query.Where).Conditions.Add(DQCondition.And(DQCondition.EQ("Date", date), 
                DQCondition.EQ("DeleteState", false)));
            query.GroupBy.Expressions.Add(DQExpression.Field("IsDrop"));
            var list = query.EExecuteList<bool, int>(session);
            //优先取烫褪头挂钩的Order
            var item = list.FirstOrDefault(x => x.Item1);
            if (item == null)
                return list.First().Item2;
            return item.Item2;
        }

        /// <summary>
        /// A single serializer instance is shared by every call to GetDropPigOrderList.
        /// </summary>
        private static JavaScriptSerializer serializer = new JavaScriptSerializer();
    }
}
