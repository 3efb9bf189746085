/*
 * Serves JSON-RPC calls that list weight bills still open for ordering, keep a per-day numbered
 * sequence of OrderDetail rows, and record hurry records against weight bills. Read methods build
 * DQueryDom queries, often left-joining grouped sub-queries registered by the nested Temp classes,
 * and return rows as JSON through one shared JavaScriptSerializer. Write methods open a Dmo
 * session, run CheckCanInsert and the Order-shifting UpdateOrder around the insert or soft delete,
 * and commit once at the end. Inserting or deleting a hurry record also adjusts PlanNumber on the
 * single order that GetOrderID matches to the bill. The count left to order is the sum of detail
 * Number, minus the PlanNumber of other orders, minus hurry records not yet linked to an order.
 */
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3ClientService.RpcBO;
using QUASALIA.B3Frameworks;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc()]
    public static class OrderDetailRpc
    {
        /// <summary>
        /// Shared by every method that returns JSON, and also used to read the OrderDetail and
        /// HurryRecord payloads passed to Insert, InsertByHurryRecord and InsertHurryRecord.
        /// </summary>
        static JavaScriptSerializer serializer = new JavaScriptSerializer();

        /// <summary>
        /// Lists the weight bills weighed on the calendar day of date that have a non-empty
        /// HouseNames and whose detail Number still differs from the amount already taken. The
        /// amount taken is the summed PlanNumber of live orders plus hurry numbers not yet linked
        /// to an order. showType filters on the show relation: null applies no filter, true keeps
        /// shown bills, false keeps hidden ones.
        /// </summary>
        [Rpc()]
        public static string GetNeedOrderWeightBill(DateTime date, bool? showType)
        {
            JoinAlias joinWeightbill = new JoinAlias(typeof(WeightBill));
            JoinAlias joinWeightbillDetail = new JoinAlias(typeof(WeightBill_Detail));
            JoinAlias joinShowRelate = new JoinAlias(typeof(WeightBillShowRelate));

            var query = new DQueryDom(joinWeightbill);
            // Deleted details are excluded in the join condition rather than in WHERE, so a bill
            // with no live detail still appears, with a null Number.
            query.From.AddJoin(JoinType.LeftOuterJoin, joinWeightbillDetail,
            DQCondition.And(DQCondition.EQ(joinWeightbill, "ID", joinWeightbillDetail, "WeightBill_ID"), DQCondition.EQ(joinWeightbillDetail, "DeleteState", false)));
            // A bill with no WeightBillShowRelate row gets a null Show; the showType filter and
            // the reader below both treat that null as shown.
            query.From.AddJoin(JoinType.LeftOuterJoin, joinShowRelate, DQCondition.EQ(joinWeightbill, "ID", joinShowRelate, "WeightBill_ID"));

            #region Temp
            // Joins the non-deleted OrderDetail PlanNumber totals grouped per weight bill; a bill
            // with no orders gets a null Number.
            var weightTemp = OrderDetailTemp.Register(query, joinWeightbill);
            // With unOrder true, only hurry records whose ToOrderDetail_ID is null are summed, so
            // a hurry record already turned into an order is not counted twice.
            var hurryTemp = HurryOrderTemp.Register(query, joinWeightbill, true);

            // Fields without an alias resolve against the root WeightBill alias.
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("HouseNames"));

            query.Columns.Add(DQSelectColumn.Field("Number", joinWeightbillDetail));
            // Already is IfNull(orders, 0) + IfNull(unlinked hurry, 0); for example, 30 planned
            // plus 5 unlinked hurry gives 35, and a bill with neither gives 0.
            var reamin = DQExpression.Add(DQExpression.IfNull(DQExpression.Field(weightTemp, "Number"), DQExpression.Value(0)), DQExpression.IfNull(DQExpression.Field(hurryTemp, "Number"), DQExpression.Value(0)));
            query.Columns.Add(DQSelectColumn.Create(reamin, "Already"));

            #endregion

            query.Columns.Add(DQSelectColumn.Field("WeighTime"));
            query.Columns.Add(DQSelectColumn.Field("B3ID"));
            query.Columns.Add(DQSelectColumn.Field("Show", joinShowRelate));

            // The range runs from midnight of date to 23:59:59 of the same day, whatever time of
            // day date carries.
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.Between("WeighTime", date.Date, date.Date + new TimeSpan(23, 59, 59)), DQCondition.InEQ("HouseNames", "")));

            // Keeps only rows where the detail Number, with null read as 0, is not equal to
            // Already. A detail of 40 with Already 35 stays; 40 with 40 drops out; a bill with no
            // detail and nothing taken compares 0 with 0 and drops out.
            query.Where.Conditions.Add(DQCondition.InEQ(DQExpression.IfNull(DQExpression.Field(joinWeightbillDetail, "Number"), DQExpression.Value(0)), reamin));

            // Because showType is a nullable bool, null falls through both branches and adds no
            // Show condition.
            if (showType == true)
            {
                query.Where.Conditions.Add(DQCondition.Or(DQCondition.IsNull(DQExpression.Field(joinShowRelate, "Show")),DQCondition.EQ(joinShowRelate, "Show", true)));
            }
            else if (showType == false)
            {
                query.Where.Conditions.Add(DQCondition.EQ(joinShowRelate, "Show", false));
            }

            List<NeedOrderEntity> list = new List<NeedOrderEntity>();
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
                while (reader.Read())
                {
                    NeedOrderEntity need = new NeedOrderEntity();
                    // Reader indexes follow the Columns.Add order: 0 ID, 1 Supplier_Name, 2
                    // HouseNames, 3 detail Number, 4 Already, 5 WeighTime, 6 B3ID, 7 Show.
                    need.WeightBill_ID = (long)reader[0];
                    need.Supplier_Name = (string)reader[1];
                    need.HouseNames = (string)reader[2];
                    // Index 3 is null when the bill has no live detail row, and Number then keeps
                    // its default.
                    if (reader[3] != null)
                        need.Number = Convert.ToInt32(reader[3]);
                    if (reader[4] != null)
                        need.AlreadyNumber = Convert.ToInt32(reader[4]);
                    need.WeighTime = (DateTime)reader[5];
                    need.B3ID = (long?)reader[6];
                    // A missing relation row counts as shown, the same rule the showType == true
                    // filter uses.
                    need.Show = (bool?)reader[7] ?? true;
                    list.Add(need);
                }

            return serializer.Serialize(list);
        }

        /// <summary>
        /// 获取当前可订单的剩余头数
        /// </summary>
        /// <param name="weightID">过磅单ID</param>
        /// <param name="backId">现在要修改检疫量的出栏单的ID</param>
        /// <returns></returns>
        [Rpc()]
        public static int GetLastNumber(long weightID, long backId)
        {
            // Remaining count = detail total − PlanNumber of the bill's other live orders −
            // unlinked hurry numbers. For example, 100 − 60 − 10 = 30. The result is not clamped
            // and can be negative.
            var queryNumber = GetWeightNumber(weightID);

            // backId is left out so the order being edited does not count against its own
            // quantity; an ID that matches no order leaves nothing out.
            var already = GetAlreadyNumberWithoutBack(weightID, backId);

            var reHurry = HurryRecordUnOrderNumber(weightID);
            return (queryNumber - already - reHurry);
        }

        /// <summary>
        /// Sums Number over the bill's non-deleted detail rows. SUM over no rows gives null, which
        /// becomes 0.
        /// </summary>
        private static int GetWeightNumber(long wid)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(BO.WeightBill_Detail)));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.EQ("WeightBill_ID", wid)));
            query.Columns.Add(DQSelectColumn.Sum("Number"));

            var num = query.EExecuteScalar();
            if (num != null)
                return Convert.ToInt32(num);
            return 0;
        }

        /// <summary>
        /// Sums PlanNumber of the bill's non-deleted orders except the one whose ID is oid.
        /// </summary>
        private static int GetAlreadyNumberWithoutBack(long wid, long oid)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(BO.OrderDetail)));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.EQ("WeightBill_ID", wid), DQCondition.InEQ("ID", oid)));
            query.Columns.Add(DQSelectColumn.Sum("PlanNumber"));

            var num = query.EExecuteScalar();
            if (num != null)
                return Convert.ToInt32(num);
            return 0;
        }

        /// <summary>
        /// Sums HurryNumber of the bill's hurry records that have no ToOrderDetail_ID, meaning they
        /// are not yet linked to an order.
        /// </summary>
        private static int HurryRecordUnOrderNumber(long wid)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(BO.HurryRecord)));
            query.Columns.Add(DQSelectColumn.Sum("HurryNumber"));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("WeightBill_ID", wid), DQCondition.IsNull(DQExpression.Field("ToOrderDetail_ID"))));
            var num = query.EExecuteScalar();
            if (num != null)
                return Convert.ToInt32(num);
            return 0;
        }

        /// <summary>
        /// Returns the non-deleted, non-dropped orders whose Date exactly equals date, so any time
        /// part of date must match the stored value. Unlike GetMaxOrder, date is not truncated to
        /// midnight here.
        /// </summary>
        [Rpc()]
        public static string GetOrderDetail(DateTime date)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("WeightBill_ID"));
            query.Columns.Add(DQSelectColumn.Field("Order"));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber"));
            query.Columns.Add(DQSelectColumn.Field("LiveColonyHouse_Name"));
            query.Columns.Add(DQSelectColumn.Field("IsHurryButcher"));
            query.Columns.Add(DQSelectColumn.Field("B3WeighBill_ID"));
            query.Columns.Add(DQSelectColumn.Field("SecondarySplit"));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("OrderState"));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("Date", date), 
                DQCondition.EQ("DeleteState", false), 
                DQCondition.EQ("IsDrop", false)));

            List<OrderDetail> ods = new List<OrderDetail>();
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
                while (reader.Read())
                {
                    OrderDetail od = new OrderDetail();
                    // The direct unboxing casts expect each of these columns to be non-null and of
                    // exactly the cast type; only index 6 is read as nullable.
                    od.ID = (long)reader[0];
                    od.WeightBill_ID = (long)reader[1];
                    od.Order = (int)reader[2];
                    od.PlanNumber = (int)reader[3];
                    od.LiveColonyHouse_Name = (string)reader[4];
                    od.IsHurryButcher = (bool)reader[5];
                    od.B3WeighBill_ID = (long?)reader[6];
                    od.SecondarySplit = (bool)reader[7];
                    od.Supplier_Name = (string)reader[8];
                    od.OrderState = (int)reader[9];
                    // Date is not selected; it is copied from the parameter because the WHERE
                    // clause pins it to that value.
                    od.Date = date;
                    ods.Add(od);
                }

            return serializer.Serialize(ods);
        }

        //获取当前开单的最大顺序
        [Rpc()]
        public static int GetMaxOrder(DateTime date)
        {
            // Highest Order among the day's non-deleted, non-dropped orders; a day with none
            // yields a null MAX, returned as 0.
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
            query.Columns.Add(DQSelectColumn.Max("Order"));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("Date", date.Date), DQCondition.EQ("DeleteState", false), DQCondition.EQ("IsDrop", false)));

            var num = query.EExecuteScalar<int?>();
            return num ?? 0;
        }

        [Rpc()]
        public static int GetCurrentOrder(long id)
        {
            // Reads the Order column of the given row by ID, without checking DeleteState.
            return GetOrderDetailProperty<int>(id, "Order");
        }

        [Rpc()]
        public static int GetCurrentOrderPlanNumber(long id)
        {
            // Reads PlanNumber for the given ID through the same helper, also without a
            // DeleteState filter.
            return GetOrderDetailProperty<int>(id, "PlanNumber");
        }

        /// <summary>
        /// Returns one column of the row with this ID, cast to T. If no row matches, the scalar is
        /// null, and a value-type T such as int cannot be unboxed from it.
        /// </summary>
        private static T GetOrderDetailProperty<T>(long id, string property)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
            query.Columns.Add(DQSelectColumn.Field(property));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));

            var result = query.EExecuteScalar();
            return (T)result;
        }

        [Rpc()]
        public static long Insert(string insert)
        {            
            // The JSON text passes through ConvertUtil.ESerializeDateTime before
            // JavaScriptSerializer reads it into an OrderDetail.
            insert = ConvertUtil.ESerializeDateTime(insert);

            OrderDetail od = serializer.Deserialize<OrderDetail>(insert);
            using (var session = Dmo.NewSession())
            {
                // Runs first, so a rejected position throws before any Order value is shifted.
                // od.Date.Value requires the payload to carry a Date.
                CheckCanInsert(session, od.Order, od.Date.Value);
                od.ModifyTime = DateTime.Now;
                // Passing Order − 1 with offset +1 moves every live order at or after the new
                // position up by one. For example, inserting at 3 turns 3, 4, 5 into 4, 5, 6 and
                // frees slot 3. This runs before session.Insert, so the new row is not shifted
                // itself.
                UpdateOrder(session, od.Order - 1, 1, od.Date);
                session.Insert(od);
                // The shift and the insert are committed together in one session.
                session.Commit();
            }
            
            // od.ID is read after session.Insert, which is where the returned ID is taken from.
            return od.ID;
        }

        /// <summary>
        /// Throws if any live, non-dropped order on that date at position order or later has
        /// OrderState 10 or higher. For example, with orders 1 to 5 and order 4 at state 10,
        /// inserting at 3 is rejected and inserting at 6 is allowed.
        /// </summary>
        private static void CheckCanInsert(IDmoSession session, int order, DateTime date)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));

            // Selects only the constant 1 from at most one row, so the result is null exactly when
            // no blocking order exists.
            query.Range = SelectRange.Top(1);
            query.Columns.Add(DQSelectColumn.Create(DQExpression.Value(1), "c"));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("Date", date),
                DQCondition.EQ("DeleteState", false),
                DQCondition.GreaterThanOrEqual("OrderState", 10),
                DQCondition.GreaterThanOrEqual("Order", order),
                DQCondition.EQ("IsDrop", false)
                ));
            var result = query.EExecuteScalar(session);

            if (result != null)
                throw new Exception("不允许插入到已进行烫毛计数顺序之前");
        }

        /// <summary>
        /// Sets one column of one order and, alongside it, clears Sync, stamps ModifyTime and adds
        /// 1 to RowVersion. It runs in the caller's session and does not commit.
        /// </summary>
        private static void UpdateOrderDetailPartial(IDmoSession session, long id, string property, object value)
        {
            DQUpdateDom update = new DQUpdateDom(typeof(OrderDetail));
            update.Columns.Add(new DQUpdateColumn(property, value));
            update.Columns.Add(new DQUpdateColumn("Sync", false));
            update.Columns.Add(new DQUpdateColumn("ModifyTime", DateTime.Now));
            update.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));

            update.Where.Conditions.Add(DQCondition.EQ("ID", id));
            
            session.ExecuteNonQuery(update);
        }

        [Rpc()]
        public static int UpdateNum(long id,int number)
        {
            using (var session = Dmo.NewSession())
            {
                // PlanNumber is overwritten as given, with no check against GetLastNumber.
                UpdateOrderDetailPartial(session, id, "PlanNumber", number);
                session.Commit();
            }
            return 1;
        }

        [Rpc()]
        public static int Delete(long id)
        {
            
            using (var session = Dmo.NewSession())
            {
                // Loads only Order, Date and OrderState, which are all the fields the checks and
                // the shift below read.
                var detail = InnerBLUtil.GetSingleDmo<OrderDetail>(session, "ID", id, new string[] { "Order", "Date", "OrderState" });
                // Only an order still at state 0 can be deleted; states 10 and 20 set by
                // SetOrderState block it.
                if (detail.OrderState != 0)
                    throw new Exception("已开始宰杀，不能修改");
                // Passing the deleted row's own Order with offset −1 closes the gap. For example,
                // deleting 3 out of 1 to 5 turns 4 and 5 into 3 and 4. The row itself does not
                // match, because its Order is not greater than itself.
                UpdateOrder(session, detail.Order, -1, detail.Date);
                // Deletion is soft: only DeleteState is set, so every query here that filters on
                // DeleteState stops seeing the row.
                UpdateOrderDetailPartial(session, id, "DeleteState", true);
                // Unlinks hurry records pointing at this order, so they count again as unlinked in
                // HurryRecordUnOrderNumber and in HurryOrderTemp with unOrder true.
                ClearHurryRecordToOrderID(session, id);
                session.Commit();
            }
            
            return 1;
        }

        [Rpc()]
        public static int ChangeShowType(long id, bool show)
        {
            // id is a weight bill ID; this relation row is what GetNeedOrderWeightBill reads for
            // its Show column and showType filter.
            var relate = new WeightBillShowRelate();
            relate.WeightBill_ID = id;
            relate.Show = show;

            using (var session = Dmo.NewSession())
            {
                session.AddInsertOrUpdate(relate);
                session.Commit();
            }

            return 1;
        }

        /// <summary>
        /// Adds offset to Order on every non-deleted row whose Date equals date exactly and whose
        /// Order is greater than greaterThanOrder. Dropped rows are shifted too, since IsDrop is
        /// not filtered. It also clears Sync, stamps ModifyTime and bumps RowVersion, inside the
        /// caller's session.
        /// </summary>
        private static void UpdateOrder(IDmoSession session, int greaterThanOrder, int offset, DateTime? date)
        {
            DQUpdateDom update = new DQUpdateDom(typeof(OrderDetail));
            update.Columns.Add(new DQUpdateColumn("Order", DQExpression.Add(DQExpression.Field("Order"), DQExpression.Value(offset))));
            update.Columns.Add(new DQUpdateColumn("Sync", false));
            update.Columns.Add(new DQUpdateColumn("ModifyTime", DateTime.Now));
            update.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));

            update.Where.Conditions.Add(DQCondition.And(DQCondition.GreaterThan("Order", greaterThanOrder), DQCondition.EQ("Date", date), DQCondition.EQ("DeleteState", false)));

            session.ExecuteNonQuery(update);
        }

        [Rpc()]
        public static string GetHurryRecordList(long weightId)
        {
            // Returns every hurry record of the bill, whether linked to an order or not.
            DmoQuery query = new DmoQuery(typeof(HurryRecord));
            query.Where.Conditions.Add(DQCondition.EQ("WeightBill_ID", weightId));
            var rs = query.EExecuteList().Cast<HurryRecord>().ToList();
            return serializer.Serialize(rs);
        }

        [Rpc()]
        public static long? DeleteHurryRecord(long id)
        {
            long? orderId;
            using (var session = Dmo.NewSession())
            {
                // Loads HurryNumber and WeightBill_ID, which are needed before the row is deleted.
                var hurryRecord = InnerBLUtil.GetSingleDmo<HurryRecord>(session, "ID", id, new string[] { "HurryNumber", "WeightBill_ID" });
                // GetOrderID runs before the delete, in its own session, so its hurry total still
                // includes this record. That is what lets its remainder check still hold for the
                // order that absorbed the hurry number.
                orderId = GetOrderID(hurryRecord.WeightBill_ID);
                DQDeleteDom delete = new DQDeleteDom(typeof(HurryRecord));
                delete.Where.Conditions.Add(DQCondition.EQ("ID", id));
                // The hurry record is deleted outright, unlike orders, which are soft-deleted.
                session.ExecuteNonQuery(delete);
                // A positive ID means exactly one matching order was found, and it gets the hurry
                // number back on its PlanNumber. A value of −1 or null changes no order and is
                // returned as it is.
                if (orderId > 0)
                    AddOrderNumber(session, orderId.Value, hurryRecord.HurryNumber);

                session.Commit();
            }

            return orderId;
        }

        [Rpc()]
        public static string InsertHurryRecord(string detail)
        {
            detail = ConvertUtil.ESerializeDateTime(detail);
            HurryRecord hr = serializer.Deserialize<HurryRecord>(detail);
            // Runs before the insert and in its own session, so the hurry total it uses does not
            // yet include the new record.
            var orderID = GetOrderID(hr.WeightBill_ID);

            using (var session = Dmo.NewSession())
            {
                session.Insert(hr);
                if (orderID > 0)
                    AddOrderNumber(session, orderID.Value, -hr.HurryNumber);
                session.Commit();
            }
            // Returns "orderID|hurryID". A null orderID formats as empty, as in "|57", and a −1 as
            // "−1|57".
            return string.Format("{0}|{1}", orderID, hr.ID);
        }
        
       

        [Rpc()]
        public static int GetHurryRecordNumber(long weightId)
        {
            // Sums HurryNumber over every hurry record of the bill, linked or not; the ?? 0 covers
            // a bill with no records.
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(BO.HurryRecord)));
            query.Columns.Add(DQSelectColumn.Sum("HurryNumber"));
            query.Where.Conditions.Add(DQCondition.EQ("WeightBill_ID", weightId));
            return Convert.ToInt32(query.EExecuteScalar() ?? 0);
        }

        /// <summary>
        /// Adds subNumber to PlanNumber, so a negative value subtracts. It also clears Sync and
        /// bumps RowVersion, but does not touch ModifyTime.
        /// </summary>
        private static void AddOrderNumber(IDmoSession session, long ID, int subNumber)
        {
            DQUpdateDom update = new DQUpdateDom(typeof(OrderDetail));
            update.Where.Conditions.Add(DQCondition.EQ("ID", ID));
            update.Columns.Add(new DQUpdateColumn("Sync", false));
            update.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
            update.Columns.Add(new DQUpdateColumn("PlanNumber", DQExpression.Add(DQExpression.Field("PlanNumber"), DQExpression.Value(subNumber))));
            session.ExecuteNonQuery(update);            
        }

        /// <summary>
        /// Returns the ID of the bill's single live, non-dropped, non-hurry order when detail
        /// Number − PlanNumber − total hurry is 0. Otherwise it returns −1 if any row is read, and
        /// null if no row is read. For example, detail 50, PlanNumber 45 and hurry 5 give 50 − 45 −
        /// 5 = 0, so that order's ID is returned.
        /// </summary>
        private static long? GetOrderID(long weightBillId)
        {
            JoinAlias weightBill = new JoinAlias(typeof(WeightBill_Detail));
            JoinAlias orderDetail = new JoinAlias(typeof(OrderDetail));

            var query = new DQueryDom(weightBill);
            // The join condition ties OrderDetail only to the parameter, not to the detail row, so
            // each detail row pairs with each of the bill's orders.
            query.From.AddJoin(JoinType.LeftOuterJoin, orderDetail, DQCondition.EQ(orderDetail, "WeightBill_ID", weightBillId));

            int hurryNumber = GetHurryRecordNumber(weightBillId);

            query.Columns.Add(DQSelectColumn.Field("ID", orderDetail));
            query.Columns.Add(DQSelectColumn.Create(DQExpression.Subtract(DQExpression.IfNull(DQExpression.Field(weightBill, "Number"), DQExpression.Value(0)), DQExpression.IfNull(DQExpression.Field(orderDetail, "PlanNumber"), DQExpression.Value(0))), "last"));
            // The WHERE tests on OrderDetail columns reject the null rows of the left join, so
            // details without a matching order yield no row.
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ(weightBill, "DeleteState", false),
                 DQCondition.EQ(orderDetail, "DeleteState", false),
                 DQCondition.EQ(orderDetail, "IsHurryButcher", false), DQCondition.EQ(orderDetail, "IsDrop", false),
                 DQCondition.EQ(weightBill, "WeightBill_ID", weightBillId)));
            long? low = null;
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
            while (reader.Read())
            {
                // A second row, meaning more than one detail or order pairing, or a nonzero
                // remainder on any row read, returns −1.
                if (low.HasValue || Convert.ToInt32(reader[1]) - hurryNumber != 0)
                    return -1;
                low = ((long)reader[0]);
            }
        return low;
        }

        [Rpc()]
        public static string GetHurryRecord(long id)
        {
            DmoQuery query = new DmoQuery(typeof(HurryRecord));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));
            // The row is read by ID; if it no longer exists, an exception is thrown.
            var hr = query.EExecuteScalar<HurryRecord>();
            if (hr == null)
                throw new Exception(string.Format("急宰单No.{0} 已被删除", id));

            return serializer.Serialize(hr);
        }

        [Rpc()]
        public static string GetSelectHurryList(DateTime butcherDate)
        {
            JoinAlias joinWeightbill = new JoinAlias(typeof(WeightBill));
            JoinAlias joinWeightbillDetail = new JoinAlias(typeof(WeightBill_Detail));

            var query = new DQueryDom(joinWeightbill);
            query.From.AddJoin(JoinType.LeftOuterJoin, joinWeightbillDetail,
            DQCondition.And(DQCondition.EQ(joinWeightbill, "ID", joinWeightbillDetail, "WeightBill_ID"), DQCondition.EQ(joinWeightbillDetail, "DeleteState", false)));
            var hurryTemp = HurryOrderTemp.Register(query, joinWeightbill, false);
            // Joined with a right outer join on the bill ID. Root rows without a match are
            // dropped, and the WHERE on root columns filters out the unmatched rows on the right.
            // Only bills that StartOrderTemp lists for butcherDate come back.
            var orderTempe = StartOrderTemp.Register(query, joinWeightbill, butcherDate);

            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("B3ID"));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("HouseNames"));
            query.Columns.Add(DQSelectColumn.Field("Number", joinWeightbillDetail));
            query.Columns.Add(DQSelectColumn.Field("Number", hurryTemp));

            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.InEQ("HouseNames", "")));

            List<SelectHurryList> rs = new List<SelectHurryList>();
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
                while (reader.Read())
                {
                    SelectHurryList item = new SelectHurryList();
                    item.WeightBill_ID = (long)reader[0];
                    item.B3WeighBill_ID = (long?)reader[1];
                    item.Supplier_Name = (string)reader[2];
                    item.LiveColonyHouse_Name = (string)reader[3];
                    // A null detail Number, from a bill with no live detail, becomes 0.
                    item.WeightNumber = (int?)reader[4] ?? 0;
                    // The hurry sum is null for a bill with no hurry records; Convert turns the
                    // fallback 0, or the sum, into an int.
                    item.HurryNumber = Convert.ToInt32(reader[5] ?? 0);
                    rs.Add(item);
                }

            return serializer.Serialize(rs);
        }

        [Rpc()]
        public static int SetOrderState(long id, int state)
        {
            // Only 0, 10 and 20 are accepted. CheckCanInsert treats states of 10 or more as fixed
            // positions, Delete requires 0, and GetFinishNumbers counts 20.
            if (state != 0 && state != 10 && state != 20)
                throw new Exception(string.Format("错误的状态输入 {0}", state));

            // Runs directly rather than in a Dmo session, and changes only OrderState, leaving
            // Sync, RowVersion and ModifyTime as they are.
            DQUpdateDom update = new DQUpdateDom(typeof(OrderDetail));
            update.Columns.Add(new DQUpdateColumn("OrderState", state));
            update.Where.Conditions.Add(DQCondition.EQ("ID", id));
            update.EExecute();
            return 1;
        }

        [Rpc()]
        public static long InsertByHurryRecord(string insert, long hurryID)
        {
            insert = ConvertUtil.ESerializeDateTime(insert);

            OrderDetail od = serializer.Deserialize<OrderDetail>(insert);
            using (var session = Dmo.NewSession())
            {
                // Same position check and Order shift as Insert, in the same order.
                CheckCanInsert(session, od.Order, od.Date.Value);
                od.ModifyTime = DateTime.Now;
                UpdateOrder(session, od.Order - 1, 1, od.Date);

                session.Insert(od);

                // Must follow session.Insert, since the link needs the new od.ID. The link marks
                // the hurry record as ordered, so it drops out of the unlinked-hurry totals.
                SetHurryRecordToOrderID(session, od.ID, hurryID);
                session.Commit();
            }

            return od.ID;
        }

        private static void SetHurryRecordToOrderID(IDmoSession session, long orderID,long hurryID)
        {
            // Points one hurry record at an order, inside the caller's session.
            DQUpdateDom update = new DQUpdateDom(typeof(HurryRecord));
            update.Where.Conditions.Add(DQCondition.EQ("ID", hurryID));
            update.Columns.Add(new DQUpdateColumn("ToOrderDetail_ID", orderID));
            session.ExecuteNonQuery(update);
        }

        private static void ClearHurryRecordToOrderID(IDmoSession session, long orderID)
        {
            // Clears the link on every hurry record pointing at this order, not just one.
            DQUpdateDom update = new DQUpdateDom(typeof(HurryRecord));
            update.Where.Conditions.Add(DQCondition.EQ("ToOrderDetail_ID", orderID));
            update.Columns.Add(new DQUpdateColumn("ToOrderDetail_ID", DQExpression.NULL));
            session.ExecuteNonQuery(update);
        }

        [Rpc()]
        public static int GetFinishNumbers(DateTime date)
        {
            // Sums PlanNumber of non-deleted orders at state 20 whose Date equals date exactly;
            // dropped rows are not filtered out. A day with none returns 0.
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
            query.Columns.Add(DQSelectColumn.Sum("PlanNumber"));
            query.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("DeleteState", false), DQCondition.EQ("Date", date), DQCondition.EQ("OrderState", 20)));

            var num = query.EExecuteScalar<int?>();
            return num ?? 0;
        }

        /// <summary>
        /// Names a derived table holding the summed non-deleted PlanNumber per weight bill. Its
        /// properties give the column names that the joins and field references use.
        /// </summary>
        private class OrderDetailTemp
        {
            public long WeightBill_ID { get; set; }
            public int? Number { get; set; }

            public static JoinAlias Register(DQueryDom rootQuery, JoinAlias rootAlias)
            {
                DQueryDom temp = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
                temp.Columns.Add(DQSelectColumn.Field("WeightBill_ID"));
                temp.Columns.Add(DQSelectColumn.Sum("PlanNumber"));
                temp.GroupBy.Expressions.Add(DQExpression.Field("WeightBill_ID"));
                temp.Where.Conditions.Add(DQCondition.EQ("DeleteState", false));
                // The name list maps positionally onto the two selected columns, so the SUM of
                // PlanNumber is read as Number.
                rootQuery.RegisterQueryTable(typeof(OrderDetailTemp), new[] { "WeightBill_ID", "Number" }, temp);
                var tempAlias = new JoinAlias(typeof(OrderDetailTemp));
                // A left join, so bills without orders keep their row with a null Number; callers
                // wrap it in IfNull.
                rootQuery.From.AddJoin(JoinType.LeftOuterJoin, tempAlias, DQCondition.EQ(rootAlias, "ID", tempAlias, "WeightBill_ID"));

                return tempAlias;
            }
        }

        private class HurryOrderTemp
        {
            public long WeightBill_ID { get; set; }
            public int? Number { get; set; }

            /// <summary>
            /// Names a derived table holding the HurryNumber total per weight bill. unOrder true
            /// limits it to records not yet linked to an order. joinField picks the root column
            /// matched against WeightBill_ID and defaults to ID.
            /// </summary>
            public static JoinAlias Register(DQueryDom rootQuery, JoinAlias rootAlias, bool unOrder, string joinField = "ID")
            {
                DQueryDom temp = new DQueryDom(new JoinAlias(typeof(HurryRecord)));
                temp.Columns.Add(DQSelectColumn.Field("WeightBill_ID"));
                temp.Columns.Add(DQSelectColumn.Sum("HurryNumber"));
                temp.GroupBy.Expressions.Add(DQExpression.Field("WeightBill_ID"));
                if(unOrder)
                    temp.Where.Conditions.Add(DQCondition.IsNull(DQExpression.Field("ToOrderDetail_ID")));
                
                rootQuery.RegisterQueryTable(typeof(HurryOrderTemp), new[] { "WeightBill_ID", "Number" }, temp);
                var tempAlias = new JoinAlias(typeof(HurryOrderTemp));
                // A left join, so bills without hurry records get a null Number.
                rootQuery.From.AddJoin(JoinType.LeftOuterJoin, tempAlias, DQCondition.EQ(rootAlias, joinField, tempAlias, "WeightBill_ID"));

                return tempAlias;
            }
        }

        /// <summary>
        /// Names a derived table of weight bill IDs that have non-deleted details and either no
        /// live order or an order dated exactly date.
        /// </summary>
        private class StartOrderTemp
        {
            public long WeightBill_ID { get; set; }

            public static JoinAlias Register(DQueryDom rootQuery, JoinAlias rootAlias, DateTime date)
            {
                JoinAlias joinWeightbill = new JoinAlias(typeof(WeightBill_Detail));
                JoinAlias joinWeightbillDetail = new JoinAlias(typeof(OrderDetail));
                DQueryDom temp = new DQueryDom(joinWeightbill);
                temp.From.AddJoin(JoinType.LeftOuterJoin, joinWeightbillDetail,
                    DQCondition.And(DQCondition.EQ(joinWeightbill, "WeightBill_ID", joinWeightbillDetail, "WeightBill_ID"), DQCondition.EQ(joinWeightbillDetail, "DeleteState", false)));

                temp.Columns.Add(DQSelectColumn.Field("WeightBill_ID", joinWeightbill));
                temp.GroupBy.Expressions.Add(DQExpression.Field(joinWeightbill, "WeightBill_ID"));
                // A bill whose only live orders fall on other dates is left out. A bill with no
                // order passes through the IS NULL branch, and one with an order on date passes
                // through the equality branch.
                temp.Where.Conditions.Add(DQCondition.Or(DQCondition.IsNull(DQExpression.Field(joinWeightbillDetail, "ID")), DQCondition.EQ(joinWeightbillDetail, "Date", date)));
                temp.Where.Conditions.Add(DQCondition.EQ(joinWeightbill, "DeleteState", false));

                rootQuery.RegisterQueryTable(typeof(StartOrderTemp), new[] { "WeightBill_ID" }, temp);
                var tempAlias = new JoinAlias(typeof(StartOrderTemp));
                // The right outer join lets this list decide which bills the root query returns,
                // as noted in GetSelectHurryList.
                rootQuery.From.AddJoin(JoinType.RightOuterJoin, tempAlias, DQCondition.EQ(rootAlias, "ID", tempAlias, "WeightBill_ID"));

                return tempAlias;
            }
        }
    }
}
