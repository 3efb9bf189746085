/*
 * Static RPC endpoints let a handheld client list, load, save, print, check and delete weight
 * bills, and read back server IDs after upload, each returning JSON from one shared serializer.
 * Reads build query objects and run them through a Dmo session or the E-execute helpers.
 * UpdateOrInsert writes the bill header, then its details and their scale records through
 * InsertWeightDetails (which clears records with DeleteWeightDetail), then farmer details, all in
 * one session committed at the end. It returns the bill ID plus new row IDs keyed by the client's
 * Index values. DeleteBill hands bills without a B3ID to the upload task and soft-deletes the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3Frameworks.Utils;
using System.Data;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    /// <summary>
    /// 提供手持端所需要的指挥管理功能
    /// </summary>
    [Rpc]
    public static class WeightBillRpc
    {
        /// <summary>
        /// One serializer instance is shared by every method and every call, because the class is
        /// static.
        /// </summary>
        private static JavaScriptSerializer serializer = new JavaScriptSerializer();
        /// <summary>
        /// 获取磅码单列表
        /// </summary>
        /// <param name="date">查询日期</param>
        /// <param name="carID">车辆ID</param>
        /// <param name="supplierID">农户ID</param>
        /// <returns>WeightBill集合</returns>
        [Rpc]
        public static string GetWeightBillList(DateTime date, long? carID, long? supplierID)
        {
            // The inner join keeps only bills that have at least one live detail, and it yields
            // one row per live detail. A bill with two live details therefore appears twice, with
            // the same header fields and different Number and Weight.
            var j1 = new JoinAlias(typeof(WeightBill));
            var j2 = new JoinAlias(typeof(WeightBill_Detail));
            var query = new DQueryDom(j1);
            query.From.AddJoin(JoinType.Join, new DQDmoSource(j2), DQCondition.And(
                DQCondition.EQ(j2, "DeleteState", false),
                DQCondition.EQ(j1, "ID", j2, "WeightBill_ID")));
            // Columns are read back by position, so their order here must match the reader indexes
            // 0 to 12 below.
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Columns.Add(DQSelectColumn.Field("B3ID"));
            query.Columns.Add(DQSelectColumn.Field("Car_Name"));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("Employee_Name"));
            query.Columns.Add(DQSelectColumn.Field("PurchaseType_Name"));
            query.Columns.Add(DQSelectColumn.Field("HouseNames"));
            query.Columns.Add(DQSelectColumn.Field("SanctionMoney"));
            query.Columns.Add(DQSelectColumn.Field("Remark"));
            query.Columns.Add(DQSelectColumn.Field("Number", j2));
            query.Columns.Add(DQSelectColumn.Field("Weight", j2));
            // FinishWeight is 1 only when the detail has both PiWeight and MaoWeight set, and 0
            // otherwise. It is turned into a bool when read.
            query.Columns.Add(DQSelectColumn.Create(DQExpression.LogicCase(DQCondition.And(
                                                                                    DQCondition.IsNotNull(DQExpression.Field(j2, "PiWeight")),
                                                                                    DQCondition.IsNotNull(DQExpression.Field(j2, "MaoWeight"))),
                                                                          DQExpression.Value(1),
                                                                          DQExpression.Value(0)),
                                                     "FinishWeight"));
            query.Columns.Add(DQSelectColumn.Field("PrintNumber"));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.And(
                DQCondition.Between("WeighTime", date, date + new TimeSpan(23, 59, 59)),
                DQCondition.EQ("DeleteState", false)));
            // The window above runs from date to date plus 23:59:59. For a midnight date it covers
            // that calendar day, but a date that carries a time shifts the window into the next
            // day. A null carID or supplierID adds no filter.
            if (carID != null)
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("Car_ID", carID));
            if (supplierID != null)
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("Supplier_ID", supplierID));
            List<WeightBillList> list = new List<WeightBillList>();
            // The reader is disposed inside the session block, so it closes before the session
            // does.
            using (var session = Dmo.NewSession(0, SessionBehaviors.None,IsolationLevel.ReadCommitted))
            {
                using (var reader = session.ExecuteReader(query))
                {
                    while (reader.Read())
                    {
                        var item = new WeightBillList();
                        // Unboxing needs the exact stored type, so each cast must match its
                        // column's type, including the non-nullable ones.
                        item.ID = (Int64)reader[0];
                        item.B3ID = (Int64?)reader[1];
                        item.Car_Name = (string)reader[2];
                        item.Supplier_Name = (string)reader[3];
                        item.Employee_Name = (string)reader[4];
                        item.PurchaseType_Name = (string)reader[5];
                        item.HouseNames = (string)reader[6];
                        item.SanctionMoney = (Decimal?)reader[7];
                        item.Remark = (string)reader[8];
                        item.Number = (int?)reader[9];
                        item.Weight = (Decimal?)reader[10];
                        item.FinishWeight = Convert.ToBoolean(reader[11]);
                        item.PrintNumber = (int)reader[12];
                        list.Add(item);
                    }
                }
            }
            return serializer.Serialize(list);
        }
        /// <summary>
        /// 加载磅码单明细
        /// </summary>
        /// <param name="id">磅码单ID</param>
        /// <returns>String</returns>
        [Rpc]
        public static string Load(long id)
        {
            // The header comes back as a single bill, and then two queries attach its related
            // rows.
            var dmo = new DmoQuery(typeof(WeightBill));
            ((DQGroupCondition)dmo.Where).Conditions.Add(DQCondition.EQ("ID", id));
            WeightBill obj = dmo.EExecuteScalar<WeightBill>();
            var detail = new DmoQuery(typeof(WeightBill_Detail));
            ((DQGroupCondition)detail.Where).Conditions.Add(
                DQCondition.And(
                    DQCondition.EQ("DeleteState", false),
                    DQCondition.EQ("WeightBill_ID", id)));
            // Only details and farmer details whose DeleteState is false are attached, so
            // soft-deleted rows never reach the client.
            obj.Details = detail.EExecuteList().Cast<WeightBill_Detail>().ToList();
            var detail1 = new DmoQuery(typeof(WeightBill_FarmerDetail));
            ((DQGroupCondition)detail1.Where).Conditions.Add(
                DQCondition.And(
                    DQCondition.EQ("DeleteState", false),
                    DQCondition.EQ("WeightBill_ID", id)));
            obj.FarmerDetails = detail1.EExecuteList().Cast<WeightBill_FarmerDetail>().ToList();
            return serializer.Serialize(obj);
        }
        /// <summary>
        /// 提交磅码
        /// </summary>
        /// <param name="json">磅码单对象</param>
        /// <param name="recordDetail">电子秤称重记录字段</param>
        /// <returns>返回磅码单的ID，如果抛出异常则保存失败，需要获取异常信息</returns>
        [Rpc]
        public static string UpdateOrInsert(string json, string recordDetail)
        {
            json = ConvertUtil.ESerializeDateTime(json);
            WeightBill para = serializer.Deserialize<WeightBill>(json);
            recordDetail = ConvertUtil.ESerializeDateTime(recordDetail);
            var records = serializer.Deserialize<List<WeightDetail>>(recordDetail);
            BackRpcObj back = new BackRpcObj();
            using (var session = Dmo.NewSession(0,SessionBehaviors.None,IsolationLevel.ReadCommitted))
            {
                // An ID of 0 marks a new bill. For an existing bill, a RowVersion that differs
                // from the stored one aborts the save. If the client sent 3 and the server holds
                // 3, the bill is saved with 4, and a second client still holding 3 is then
                // rejected.
                if (para.ID != 0)
                {
                    bool flag = ClientServiceUtils.RowVersionSame<WeightBill>(para.RowVersion, para.ID);
                    if (!flag)
                        throw new Exception("数据已被更改，请重新打开");
                    // Server-owned fields are copied from the stored row over the client's values
                    // before the update, so the client cannot change them.
                    FillServerUpdateFields(session, para);
                    para.RowVersion += 1;
                    session.Update(para);
                }
                else
                {
                    // On insert the client's RowVersion is incremented too, so a new bill sent
                    // with 0 is stored with 1.
                    para.ModifyTime = DateTime.Now;
                    para.RowVersion += 1;
                    session.Insert(para);
                }
                // This uses para.ID after the insert, so the details are linked to the bill's
                // saved ID.
                var detailBacks = InsertWeightDetails(para.ID, para.Details, records, session);
                if (detailBacks.Any())
                {
                    // The reply nests one group per detail kind. Each group's Flag names the kind,
                    // and its entries map the client Index (as Flag) to the newly assigned ID, so
                    // the client can relabel its local rows.
                    var detailBack = new BackRpcObj() { Flag = "Details" };
                    detailBack.DetailBack.AddRange(detailBacks);
                    back.DetailBack.Add(detailBack);
                }
                var detailBack1 = new BackRpcObj() { Flag = "FarmerDetails" };
                // Farmer details with ID 0 are inserted under this bill and reported by Index. All
                // others are updated as sent.
                foreach (var item in para.FarmerDetails)
                {
                    if (item.ID == 0)
                    {
                        item.WeightBill_ID = para.ID;
                        session.Insert(item);
                        detailBack1.DetailBack.Add(new BackRpcObj() { Flag = item.Index.ToString(), ID = item.ID });
                    }
                    else
                        session.Update(item);
                }
                // The farmer group is added only when something was inserted, which mirrors the
                // Any check on the detail group.
                if (detailBack1.DetailBack.Any())
                    back.DetailBack.Add(detailBack1);
                // Nothing is committed until the header, the details, the records and the farmer
                // details have all been written.
                session.Commit();
            }
            back.ID = para.ID;
            return serializer.Serialize(back);
        }

        /// <summary>
        /// 根据id从数据库获取磅码单的属性继续向服务器提交上报
        /// </summary>
        /// <param name="session"></param>
        /// <param name="dmo"></param>
        static void FillServerUpdateFields(IDmoSession session, WeightBill dmo)
        {
            // Only the listed columns are read from the stored row for this ID.
            var serverValues = InnerBLUtil.GetSingleDmo<WeightBill>(session, "ID", dmo.ID,
                                                                "B3ID", "DeleteState", "Inspector_ID", "Inspector_Name", "HouseNames",
                                                                "SanctionMoney", "PrintNumber");
            dmo.B3ID = serverValues.B3ID;
            dmo.DeleteState = serverValues.DeleteState;
            dmo.Inspector_ID = serverValues.Inspector_ID;
            dmo.Inspector_Name = serverValues.Inspector_Name;
            dmo.HouseNames = serverValues.HouseNames;
            dmo.SanctionMoney = serverValues.SanctionMoney;
            dmo.PrintNumber = serverValues.PrintNumber;
            // Sync is reset to false on every client edit, as DeleteBill also does when it
            // soft-deletes.
            dmo.Sync = false;
            dmo.ModifyTime = DateTime.Now;
        }
        /// <summary>
        /// 磅码单明细批量插入
        /// </summary>
        /// <param name="id"></param>
        /// <param name="details"></param>
        /// <param name="records"></param>
        /// <param name="session"></param>
        static List<BackRpcObj> InsertWeightDetails(long id, List<WeightBill_Detail> details, List<WeightDetail> records, IDmoSession session)
        {
            List<BackRpcObj> list = new List<BackRpcObj>();
            foreach (var detail in details)
            {
                // The ID is captured before the insert, because the insert gives the detail its
                // saved ID. Scale records are matched to the detail by the ID it arrived with.
                var clientID = detail.ID;
                if (detail.ID == 0)
                {
                    detail.WeightBill_ID = id;
                    session.Insert(detail);
                    list.Add(new BackRpcObj() { Flag = detail.Index.ToString(), ID = detail.ID });
                }
                else
                    session.Update(detail);
                // A detail flagged as deleted is still saved first. Then all of its stored scale
                // records are removed, and the client's records for it are ignored.
                if (detail.DeleteState)
                    DeleteWeightDetail(session, detail.ID);
                else
                {
                    //插入记录
                    foreach (var item in records.Where(x => x.WeightBill_Detail_ID == clientID))
                    {
                        // Each record is either deleted or inserted under the detail's saved ID.
                        // Existing records are never updated here.
                        if (item.Delete)
                            session.Delete(item);
                        else
                        {
                            item.WeightBill_Detail_ID = detail.ID;
                            session.Insert(item);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 删除磅码单明细下的称重记录
        /// </summary>
        /// <param name="session"></param>
        /// <param name="detailID"></param>
        static void DeleteWeightDetail(IDmoSession session, long detailID)
        {
              // One statement removes every scale record under the given detail ID.
              var query = new DQDeleteDom(typeof(WeightDetail));
              ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("WeightBill_Detail_ID", detailID));
            session.ExecuteNonQuery(query);
        }
        /// <summary>
        /// 根据磅码单明细ID获取电子秤称重记录
        /// </summary>
        /// <param name="id">明细ID</param>
        /// <returns>返回 List WeightDetail</returns>
        [Rpc]
        public static string GetWeightRecord(long id)
        {
            // All records for the detail are returned, with no delete-state filter.
            var dmo = new DmoQuery(typeof(WeightDetail));
            ((DQGroupCondition)dmo.Where).Conditions.Add(DQCondition.EQ("WeightBill_Detail_ID", id));
            var records = dmo.EExecuteList();
            return serializer.Serialize(records);
        }
        /// <summary>
        /// 删除磅码单
        /// </summary>
        /// <param name="id">磅码单ID</param>
        /// <returns></returns>
        [Rpc]
        public static bool DeleteBill(long id)
        {
            using (var session = Dmo.NewSession(0,SessionBehaviors.None,IsolationLevel.ReadCommitted))
            {
                // A single detail ID is read for the bill's live details, and only that detail's
                // scale records are cleared here.
                var detailID = session.GetDmoProperty<long?>(typeof(WeightBill_Detail), "ID", new Tuple<string, object>("WeightBill_ID", id), new Tuple<string, object>("DeleteState", false));
                if (detailID != null)
                    DeleteWeightDetail(session, detailID.Value);
                // A bill with no B3ID is removed through the upload task's Delete and committed.
                // Otherwise it is only marked deleted.
                var b3ID = session.GetDmoPropertyByID<long?>(typeof(WeightBill), "B3ID", id);
                if (b3ID == null)
                {
                    Tasks.UpdateLoad.UpLoadWeightBill.Delete(id, session);
                    session.Commit();
                    return true;
                }
                // The soft delete sets DeleteState, clears Sync and raises RowVersion in SQL.
                // Raising RowVersion makes an open client copy fail the version check in
                // UpdateOrInsert.
                var query = new DQUpdateDom(typeof(WeightBill));
                query.Columns.Add(new DQUpdateColumn("DeleteState", true));
                query.Columns.Add(new DQUpdateColumn("Sync", false));
                query.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.Value(1))));
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("ID", id));
                session.ExecuteNonQuery(query);
                // The check row keyed by the bill ID is removed, which undoes what DoCheck
                // inserted.
                DQDeleteDom dom1 = new DQDeleteDom(typeof(WeightBillCheck));
                ((DQGroupCondition)dom1.Where).Conditions.Add(Forks.EnterpriseServices.DomainObjects2.DQuery.DQCondition.EQ("ID", id));
                session.ExecuteNonQuery(dom1);
                session.Commit();
            }
            return true;
        }
        /// <summary>
        /// 上报后获取服务端的B3ID值
        /// </summary>
        /// <param name="ids">磅码单ID集合</param>
        /// <returns>已有B3ID的磅码单ID与B3ID对应值</returns>
        [Rpc]
        public static string SyncBillB3Ids(List<long> ids)
        {
            // Only bills from the given list that already have a B3ID are returned. For ids [5, 6]
            // where only 5 has B3ID 900, the result is [(5, 900)].
            var dom = new DQueryDom( new JoinAlias(typeof(WeightBill)));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("B3ID"));
            ((DQGroupCondition)dom.Where).Conditions.Add(DQCondition.And(
                DQCondition.IsNotNull(DQExpression.Field("B3ID")),
                DQCondition.InList(DQExpression.Field("ID"), ids.Select(x => DQExpression.Value(x)).ToArray())));
            // Both columns are read as non-null Int64, which the IsNotNull filter on B3ID allows.
            var list = dom.EExecuteList<Int64, Int64>().Select(x => new CTuple<long, long>(x.Item1, x.Item2)).ToList();
            return serializer.Serialize(list);
        }
        /// <summary>
        /// 手动上报后获取服务端的B3ID值和扣款金额
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns>Ctuple集合</returns>
        [Rpc]
        public static string SyncBillB3IdsAndSanctionMoney(DateTime date)
        {
            // Every non-deleted bill weighed on that day is returned, so B3ID may be null for
            // bills not yet uploaded.
            var dom = new DQueryDom(new JoinAlias(typeof(WeightBill)));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("B3ID"));
            dom.Columns.Add(DQSelectColumn.Field("SanctionMoney"));
            dom.Columns.Add(DQSelectColumn.Field("HouseNames"));
            ((DQGroupCondition)dom.Where).Conditions.Add(DQCondition.And(
                DQCondition.EQ("DeleteState", false), DQCondition.Between("WeighTime", date, date + new TimeSpan(23, 59, 59))));
            var list = dom.EExecuteList<Int64, Int64?, Decimal?, string>().Select(x => new CTuple<long, long?, Decimal?, string>(x.Item1, x.Item2, x.Item3, x.Item4)).ToList();
            return serializer.Serialize(list);
        }
        /// <summary>
        /// 获取打印信息
        /// </summary>
        /// <param name="id">磅码ID</param>
        /// <returns>打印对象</returns>
        [Rpc]
        public static string GetPrintWeightBill(long id)
        {
            var WeightBill = new JoinAlias(typeof(WeightBill));
            var WeightBill_Detail = new JoinAlias(typeof(WeightBill_Detail));
            // The join ties details to the requested ID rather than to the header alias, and the
            // header is then filtered to the same ID.
            var query = new DQueryDom(WeightBill);
            query.From.AddJoin(JoinType.Join, new DQDmoSource(WeightBill_Detail), DQCondition.And(DQCondition.EQ(WeightBill_Detail, "DeleteState", false), DQCondition.EQ(WeightBill_Detail, "WeightBill_ID", id)));
            query.Columns.Add(DQSelectColumn.Field("Supplier_Name"));
            query.Columns.Add(DQSelectColumn.Field("WeighTime"));
            query.Columns.Add(DQSelectColumn.Field("Creator"));
            query.Columns.Add(DQSelectColumn.Field("Employee_Name"));
            query.Columns.Add(DQSelectColumn.Field("Inspector_Name"));
            query.Columns.Add(DQSelectColumn.Field("Weight", WeightBill_Detail));
            query.Columns.Add(DQSelectColumn.Field("Number", WeightBill_Detail));
            query.Columns.Add(DQSelectColumn.Field("B3ID"));
            query.Columns.Add(DQSelectColumn.Field("HogGrade_Name"));
            query.Columns.Add(DQSelectColumn.Field("PurchaseType_Name"));
            query.Columns.Add(DQSelectColumn.Field("Car_Name"));
            query.Columns.Add(DQSelectColumn.Field("ShackWeight"));
            query.Columns.Add(DQSelectColumn.Field("ShackMoney"));
            query.Columns.Add(DQSelectColumn.Field("JingJianFee"));
            query.Columns.Add(DQSelectColumn.Field("DiscontMoney"));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ(WeightBill, "ID", id));
            // Each row overwrites the same object, so with several live details the last row read
            // supplies Weight and Number. With no rows the header fields stay at their defaults.
            PrintWeightBill _print = new PrintWeightBill();
            using (var session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                using (var reader = session.ExecuteReader(query))
                {
                    while (reader.Read())
                    {
                        _print.Supplier_Name = (string)reader[0];
                        _print.WeighTime = (DateTime?)reader[1];
                        _print.Creator = (string)reader[2];
                        _print.Employee_Name = (string)reader[3];
                        _print.Inspector_Name = (string)reader[4];
                        _print.Weight = (Decimal?)reader[5];
                        _print.Number = (int?)reader[6];
                        // The ID property receives the B3ID column, not the local bill ID.
                        _print.ID = (long?)reader[7];
                        _print.HogGrade_Name = (string)reader[8];
                        _print.PurchaseType_Name = (string)reader[9];
                        _print.Car_Name = (string)reader[10];
                        _print.ShackWeight = (Decimal?)reader[11];
                        _print.ShackMoney = (Decimal?)reader[12];
                        _print.JingJianFee = (Decimal?)reader[13];
                        _print.DiscontMoney = (Decimal?)reader[14];
                    }
                }
            }

            //明细
            var query1 = new DQueryDom(new JoinAlias(typeof(WeightBill_SanctionDetail)));
            ((DQGroupCondition)query1.Where).Conditions.Add(DQCondition.EQ("WeightBill_ID", id));
            // Sanction rows are read with no delete-state filter, and the three columns map to
            // Item1 to Item3 below.
            query1.Columns.Add(DQSelectColumn.Field("AbnormalItem_Name"));
            query1.Columns.Add(DQSelectColumn.Field("Number"));
            query1.Columns.Add(DQSelectColumn.Field("Money"));
            var list = query1.EExecuteList<string, int?, decimal?>();
            _print.Details = list.Select(x => new PWeightBill_SanctionDetail
            {
                AbnormalItem_Name = x.Item1,
                Number = x.Item2,
                Money = x.Item3,
            }).ToList();
            string json = serializer.Serialize(_print);
            return json;
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="id">磅码单ID</param>
        /// <param name="creator">审核人</param>
        /// <returns></returns>
        [Rpc]
        public static int DoCheck(long id, string creator)
        {
            // Checking raises PrintNumber by one in SQL and then records a check entry for the
            // given creator. No session is opened here, and the method always returns 1.
            var query = new DQUpdateDom(typeof(WeightBill));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("ID", id));
            query.Columns.Add(new DQUpdateColumn("PrintNumber", DQExpression.Add(DQExpression.Field("PrintNumber"), DQExpression.Value(1))));
            query.EExecute();
            WeightBillCheck.Insert(id, creator);
            return 1;
        }
    }
}
