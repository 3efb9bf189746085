/*
 * Serves JSON RPC calls for weigh bills. They list one day's bills with their house names and
 * detail counts, total that day's detail counts, load one bill's grade, count, house rows and
 * sanction rows, and save an edited set back. Saving merges the submitted house and sanction rows
 * with the stored live ones, inserts or updates the kept rows and soft-deletes the dropped ones.
 * It then changes the detail count, may shift an order's PlanNumber, rewrites the bill header and
 * commits. Rows count as live while DeleteState is false, and deleting sets it to true.
 */
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class HouseAndSanctionRpc
    {
        /// <summary>
        /// One shared serializer turns every result into the JSON string returned to the caller and
        /// parses the JSON string that the save call receives.
        /// </summary>
        static JavaScriptSerializer serializer = new JavaScriptSerializer();

        [Rpc]
        public static string GetHouseAndSanctionList(DateTime date)
        {
            // Rooted at the bill with a left join to its details, so a bill gives one row per live
            // detail. A bill with no live detail still appears once with a null Number, because
            // the detail's DeleteState test sits in the join condition and not in the WHERE
            // clause.
            var weight = new JoinAlias(typeof(WeightBill));
            var detail = new JoinAlias(typeof(WeightBill_Detail));
            var query = new DQueryDom(weight);
            query.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(detail),
                DQCondition.And(
                    DQCondition.EQ(detail, "DeleteState", false),
                    DQCondition.EQ(weight, "ID", detail, "WeightBill_ID")));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("B3ID"));
            query.Columns.Add(DQSelectColumn.Field("Employee_Name"));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("HouseNames"));
            query.Columns.Add(DQSelectColumn.Field("Number", detail));

            // The window starts at date exactly as passed. For a date at 08:00, it runs to
            // 07:59:59 the next day, unlike GetDetailTotalNumber, which truncates to date.Date
            // first.
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.Between("WeighTime", date, date + new TimeSpan(23, 59, 59)),
                DQCondition.EQ("DeleteState", false)));

            List<HouseAndSanctionList> list = new List<HouseAndSanctionList>();
            using (var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var item = new HouseAndSanctionList();
                    // Reader indexes 0 to 5 follow the order in which the columns were added
                    // above.
                    item.ID = (long)reader[0];
                    item.B3ID = (long?)reader[1];
                    item.Employee_Name = (string)reader[2];
                    item.Supplier_Name = (string)reader[3];
                    item.HouseNames = (string)reader[4];
                    item.Number = (int?)reader[5];
                    list.Add(item);
                }
            }
            return serializer.Serialize(list);
        }

        [Rpc]
        public static int GetDetailTotalNumber(DateTime date)
        {
            // Sums the Number of live details on live bills weighed on that calendar day. Here the
            // detail's DeleteState test is in WHERE, so bills without a live detail add nothing.
            var weight = new JoinAlias(typeof(WeightBill));
            var detail = new JoinAlias(typeof(WeightBill_Detail));
            var query = new DQueryDom(weight);
            query.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(detail),
                DQCondition.EQ(weight, "ID", detail, "WeightBill_ID"));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.And(
                    DQCondition.EQ(detail, "DeleteState", false),
                    DQCondition.EQ("DeleteState", false),
                    DQCondition.Between("WeighTime", date.Date, date.Date + new TimeSpan(23, 59, 59)))));
            query.Columns.Add(DQSelectColumn.Sum(detail, "Number"));

            var obj = query.EExecuteScalar();
            // A null scalar is reported as 0 rather than passed to Convert.
            if (obj == null)
                return 0;
            return Convert.ToInt32(obj);
        }

        [Rpc]
        public static string GetHouseAndSanctionDetail(long id)
        {
            var item = new HouseAndSanctionEdit();
            using (var session = Dmo.NewSession())
            {
                // The check runs before any property read, so a missing bill raises an exception
                // instead of returning an empty item.
                var exist = ClientServiceUtils.Exist<WeightBill>(id);
                if (!exist)
                    throw new Exception("过磅单已被删除");
                item.ID = id;
                item.HogGrade_ID = session.GetDmoPropertyByID<long?>(typeof(WeightBill), "HogGrade_ID", id);
                // Number comes from the bill's live detail row matched on WeightBill_ID and
                // DeleteState false.
                item.Number = session.GetDmoProperty<int?>(typeof(WeightBill_Detail), "Number",
                    new Tuple<string, object>("WeightBill_ID", id),
                    new Tuple<string, object>("DeleteState", false));
                // Only ID and LiveColonyHouse_ID are loaded for each live house row, which keeps
                // the JSON small.
                item.HouseDetails = session.GetPartialFieldsDmoList<WeightBill_HouseDetail>(query =>
                    query.Where.Conditions.Add(DQCondition.And(
                        DQCondition.EQ("WeightBill_ID", id),
                        DQCondition.EQ("DeleteState", false))),
                    "ID", "LiveColonyHouse_ID").ToList();
                // Sanction rows carry ID, AbnormalItem_ID and Number, and are filtered like the
                // house rows.
                item.SanctionDetails = session.GetPartialFieldsDmoList<WeightBill_SanctionDetail>(query =>
                    query.Where.Conditions.Add(DQCondition.And(
                        DQCondition.EQ("WeightBill_ID", id),
                        DQCondition.EQ("DeleteState", false))),
                    "ID", "AbnormalItem_ID", "Number").ToList();
            }

            return serializer.Serialize(item);
        }

        [Rpc]
        public static bool UpdateInsertHouseAndSanction(string json)
        {
            // The JSON must carry Number, because item.Number.Value is read when the detail count
            // is updated and throws if it is null.
            var item = serializer.Deserialize<HouseAndSanctionEdit>(json);
            // Both existence checks run before the session opens, so a rejected submission writes
            // nothing. The second check requires at least one detail row for the bill.
            var exist = ClientServiceUtils.Exist<WeightBill>(item.ID);
            if (!exist)
                throw new Exception("过磅单已被删除，提交失败！");
            exist = ClientServiceUtils.Exist<WeightBill_Detail>("WeightBill_ID", item.ID);
            if (!exist)
                throw new Exception("过磅记录已被删除，提交失败！");
            var sendPush = false;
            using (var session = Dmo.NewSession())
            {
                // Merge keyed by LiveColonyHouse_ID. If stored holds {A,B} and the submission
                // holds {B,C}, houseList becomes {A,B,C}. B takes the submitted Index, C is
                // appended as a submitted row, and A is later soft-deleted.
                var houseList = GetList<WeightBill_HouseDetail>(item.ID);
                foreach (var it in item.HouseDetails)
                {
                    var house = houseList.FirstOrDefault(x => x.LiveColonyHouse_ID == it.LiveColonyHouse_ID);
                    if (house == null)
                        houseList.Add(it);
                    else
                        house.Index = it.Index;
                }
                var delete = new List<long>();
                var houseNames = new List<string>();
                // Kept houses are written in houseList order, stored rows first and appended ones
                // after, and houseNames follows that order. Names of appended rows come from the
                // JSON.
                foreach (var it in houseList)
                {
                    if (item.HouseDetails.Any(x => x.LiveColonyHouse_ID == it.LiveColonyHouse_ID))
                    {
                        UpdateOrInsertHouseDetail(session, it);
                        houseNames.Add(it.LiveColonyHouse_Name);
                    }
                    else
                        delete.Add(it.LiveColonyHouse_ID ?? 0);
                }
                // Delete also limits the soft delete to this bill's live rows, so only the listed
                // houses of this bill are affected.
                if (delete.Any())
                    Delete<WeightBill_HouseDetail>(session, item.ID, dom =>
                        dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("LiveColonyHouse_ID"), delete.Select(x => DQExpression.Value(x)).ToArray())));
                // The list is cleared so the sanction pass can reuse it from empty.
                delete.Clear();

                // Same merge for sanctions, keyed by Sanction_ID. A matched stored row takes both
                // Index and Number from the submission.
                var sannctionList = GetList<WeightBill_SanctionDetail>(item.ID);
                foreach (var it in item.SanctionDetails)
                {
                    var sanction = sannctionList.FirstOrDefault(x => x.Sanction_ID == it.Sanction_ID);
                    if (sanction == null)
                        sannctionList.Add(it);
                    else
                    {
                        sanction.Index = it.Index;
                        sanction.Number = it.Number;
                    }
                }
                foreach (var it in sannctionList)
                {
                    if (item.SanctionDetails.Any(x => x.Sanction_ID == it.Sanction_ID))
                        UpdateOrInsertSanctionDetail(session, it);
                    else
                        delete.Add(it.Sanction_ID ?? 0);
                }
                if (delete.Any())
                    Delete<WeightBill_SanctionDetail>(session, item.ID, dom =>
                        dom.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("Sanction_ID"), delete.Select(x => DQExpression.Value(x)).ToArray())));

                // The detail count is written first because its previous value is what
                // UpdateOrderNumber needs to compare and adjust orders. The returned flag becomes
                // this call's result.
                int oldNumber;
                UpdateWeightNumber(session, item.ID, item.Number.Value, out oldNumber);
                sendPush = UpdateOrderNumber(session, item.ID, item.Number.Value, oldNumber);

                // Header update for this bill. HouseNames becomes an empty string when no house is
                // kept, Sync is reset to false and RowVersion goes up by one in SQL.
                var query = new DQUpdateDom(typeof(WeightBill));
                query.Columns.Add(new DQUpdateColumn("HogGrade_ID", item.HogGrade_ID));
                query.Columns.Add(new DQUpdateColumn("HogGrade_Name", item.HogGrade_Name));
                query.Columns.Add(new DQUpdateColumn("Inspector_ID", item.Inspector_ID));
                query.Columns.Add(new DQUpdateColumn("Inspector_Name", item.Inspector_Name));

                query.Columns.Add(new DQUpdateColumn("HouseNames", string.Join(",", houseNames)));

                query.Columns.Add(new DQUpdateColumn("Sync", false));
                query.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
                query.Columns.Add(new DQUpdateColumn("ModifyTime", DateTime.Now));
                query.Where.Conditions.Add(DQCondition.EQ("ID", item.ID));
                session.ExecuteNonQuery(query);

                // The session's inserts and updates are committed together here. An exception
                // before this line leaves the commit unreached.
                session.Commit();
            }
            return sendPush;
        }

        static void UpdateWeightNumber(IDmoSession session, long weightID, int number, out int oldNumber)
        {
            // Reads only the first live detail row of the bill (Top 1). Its Number, or 0 when
            // null, becomes oldNumber. The row is updated by its ID only when the new number
            // differs.
            var query = new DQueryDom(new JoinAlias(typeof(WeightBill_Detail)));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("WeightBill_ID", weightID),
                DQCondition.EQ("DeleteState", false)));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("Number"));
            query.Range = SelectRange.Top(1);
            var item = query.EExecuteScalar<long, int?>(session);
            oldNumber = item.Item2 ?? 0;
            if (number == oldNumber)
                return;
            var dom = new DQUpdateDom(typeof(WeightBill_Detail));
            dom.Columns.Add(new DQUpdateColumn("Number", number));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", item.Item1));
            session.ExecuteNonQuery(dom);
        }

        static bool UpdateOrderNumber(IDmoSession session, long weightID, int newNumber, int oldNumber)
        {
            // Returns false with no write when the count is unchanged, the bill has no live
            // orders, or every order is a hurry or drop order.
            if (newNumber == oldNumber)
                return false;
            var hurryUnorder = HurryRecordUnOrderNumber(session, weightID);
            var query = new DQueryDom(new JoinAlias(typeof(OrderDetail)));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("WeightBill_ID", weightID),
                DQCondition.EQ("DeleteState", false)));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("PlanNumber"));
            query.Columns.Add(DQSelectColumn.Field("IsHurryButcher"));
            query.Columns.Add(DQSelectColumn.Field("IsDrop"));
            var list = query.EExecuteList<long, int, bool, bool>(session);
            if (list.Count == 0)
                return false;
            var o = list.Where(x => !x.Item3 && !x.Item4);
            if (o.Count() == 0)
                return false;
            // More than one plain order, meaning neither IsHurryButcher nor IsDrop, gets no
            // automatic adjustment, and true is returned.
            if (o.Count() > 1)
                return true;
            // Compares oldNumber with the unordered hurry count and the PlanNumbers of all live
            // orders. For old 100 with hurry 0 and a single order planning 80, 100−0−80 = 20 is
            // above 0, so the call returns true without writing. If the order plans 100 the result
            // is 0, so the update below runs.
            if (oldNumber - hurryUnorder - list.Sum(x => x.Item2) > 0)
                return true;
            var dom = new DQUpdateDom(typeof(OrderDetail));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", o.First().Item1));
            // Adds the difference in SQL. With old 100, new 90 and PlanNumber 100, PlanNumber
            // becomes 90, and the row is marked unsynced with its RowVersion bumped.
            dom.Columns.Add(new DQUpdateColumn("PlanNumber", DQExpression.Add(DQExpression.Field("PlanNumber"), DQExpression.Value(newNumber - oldNumber))));
            dom.Columns.Add(new DQUpdateColumn("Sync", false));
            dom.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
            session.ExecuteNonQuery(dom);
            return false;
        }

        static int HurryRecordUnOrderNumber(IDmoSession session, long wid)
        {
            // Sums HurryNumber over the bill's hurry records that have no ToOrderDetail_ID yet. A
            // null sum gives 0.
            var query = new DQueryDom(new JoinAlias(typeof(HurryRecord)));
            query.Columns.Add(DQSelectColumn.Sum("HurryNumber"));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("WeightBill_ID", wid),
                DQCondition.IsNull(DQExpression.Field("ToOrderDetail_ID"))));
            var obj = query.EExecuteScalar(session);
            if (obj != null)
                return Convert.ToInt32(obj);
            return 0;
        }

        static List<T> GetList<T>(long billID)
        {
            // Loads full live rows of T for the bill through its own query rather than the
            // caller's session. The returned list is mutable, so the merge can append to it.
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("DeleteState", false),
                DQCondition.EQ("WeightBill_ID", billID)));
            return query.EExecuteList().Cast<T>().ToList();
        }

        static void Delete<T>(IDmoSession session, long billID, Action<DQUpdateDom> conditions) where T : SyncBase
        {
            // Soft delete: sets DeleteState to true on the bill's live rows of T. The caller's
            // action adds its narrowing condition before the statement runs.
            var query = new DQUpdateDom(typeof(T));
            query.Columns.Add(new DQUpdateColumn("DeleteState", true));
            query.Where.Conditions.Add(DQCondition.And(
                DQCondition.EQ("DeleteState", false),
                DQCondition.EQ("WeightBill_ID", billID)));
            conditions(query);
            session.ExecuteNonQuery(query);
        }

        static void UpdateOrInsertHouseDetail(IDmoSession session, WeightBill_HouseDetail detail)
        {
            // An ID of 0 marks a submitted row that is new. It is inserted as given, so the
            // submitted object must already carry its WeightBill_ID.
            if (detail.ID == 0)
            {
                session.Insert(detail);
            }
            else
            {
                // Existing rows are matched by bill and house rather than by ID, and only Index is
                // rewritten.
                var query = new DQUpdateDom(typeof(WeightBill_HouseDetail));
                query.Columns.Add(new DQUpdateColumn("Index", detail.Index));
                query.Where.Conditions.Add(DQCondition.And(
                    DQCondition.EQ("DeleteState", false),
                    DQCondition.EQ("LiveColonyHouse_ID", detail.LiveColonyHouse_ID),
                    DQCondition.EQ("WeightBill_ID", detail.WeightBill_ID)));
                session.ExecuteNonQuery(query);
            }
        }

        /// <summary>
        /// An existing row is located by bill and Sanction_ID, and Index and Number are
        /// overwritten.
        /// </summary>
        static void UpdateOrInsertSanctionDetail(IDmoSession session, WeightBill_SanctionDetail detail)
        {
            // Same insert rule as for house rows. The Sanction_ID column is written with the value
            // it is also matched on, so it stays the same.
            if (detail.ID == 0)
            {
                session.Insert(detail);
            }
            else
            {
                var query = new DQUpdateDom(typeof(WeightBill_SanctionDetail));
                query.Columns.Add(new DQUpdateColumn("Index", detail.Index));
                query.Columns.Add(new DQUpdateColumn("Number", detail.Number));
                query.Columns.Add(new DQUpdateColumn("Sanction_ID", detail.Sanction_ID));
                query.Where.Conditions.Add(DQCondition.And(
                    DQCondition.EQ("DeleteState", false),
                    DQCondition.EQ("WeightBill_ID", detail.WeightBill_ID),
                    DQCondition.EQ("Sanction_ID", detail.Sanction_ID)));
                session.ExecuteNonQuery(query);
            }
        }
    }
}
