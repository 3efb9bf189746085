/*
 * Wraps the server's OrderDetailRpc calls for the slaughter order: each method appends its method
 * name to the BillRpc/OrderDetailRpc/ path and passes its arguments on. The two insert methods
 * stamp the current user as Creator and write the server's new key back into the lot passed in, so
 * later calls can use detail.ID. Hurry slips are built from a selected bill row and recorded, and
 * the server's text reply is split into the slip's ID and a repeat flag.
 */
using System;
using System.Collections.Generic;
using BO.BO.Bill;

namespace BO.Utils.BillRpc
{
    /// <summary>Slaughter order (lots) and hurry-slaughter slips.</summary>
    public static class OrderDetailRpc
    {
        const string Path = "BillRpc/OrderDetailRpc/";

        public static List<NeedOrderEntity> GetNeedOrderWeightBill(DateTime date, bool? showType)
        {
            return Rpc.Get<List<NeedOrderEntity>>(Path + "GetNeedOrderWeightBill", date, showType);
        }

        public static List<OrderDetail> GetOrderDetail(DateTime date)
        {
            return Rpc.Get<List<OrderDetail>>(Path + "GetOrderDetail", date);
        }

        public static int GetCurrentOrder(long id)
        {
            return Rpc.Call<int>(Path + "GetCurrentOrder", id);
        }

        public static int GetMaxOrder(DateTime date)
        {
            return Rpc.Call<int>(Path + "GetMaxOrder", date);
        }

        public static int GetCurrentOrderPlanNumber(long id)
        {
            return Rpc.Call<int>(Path + "GetCurrentOrderPlanNumber", id);
        }

        public static int GetLastNumber(long weightBillId, long orderDetailId)
        {
            return Rpc.Call<int>(Path + "GetLastNumber", weightBillId, orderDetailId);
        }

        /// <summary>Inserts the lot at its Order (later lots move down) and keeps the new ID.</summary>
        public static void Insert(OrderDetail detail)
        {
            // UserName comes from the shared config: Login sets it, and before any login it holds
            // whatever name the config file was loaded with.
            detail.Creator = ButcherAppContext.Context.UserConfig.UserName;
            // The returned long is the new row's key, which later calls such as UpdateNumber,
            // Delete or SetOrderState take as their id.
            detail.ID = Rpc.Call<long>(Path + "Insert", Rpc.ToJson(detail));
        }

        /// <summary>Inserts the lot of a scanned hurry slip and keeps the new ID.</summary>
        public static void InsertByHurryRecord(OrderDetail detail, long hurryRecordId)
        {
            detail.Creator = ButcherAppContext.Context.UserConfig.UserName;
            detail.ID = Rpc.Call<long>(Path + "InsertByHurryRecord", Rpc.ToJson(detail), hurryRecordId);
        }

        public static void UpdateNumber(long id, int number)
        {
            // The int reply of these void wrappers is discarded; only an exception tells the
            // caller that the call failed.
            Rpc.Call<int>(Path + "UpdateNum", id, number);
        }

        public static void Delete(long id)
        {
            Rpc.Call<int>(Path + "Delete", id);
        }

        public static void ChangeShowType(long weightBillId, bool show)
        {
            Rpc.Call<int>(Path + "ChangeShowType", weightBillId, show);
        }

        public static void SetOrderState(long id, int state)
        {
            Rpc.Call<int>(Path + "SetOrderState", id, state);
        }

        public static int GetFinishNumbers(DateTime date)
        {
            return Rpc.Call<int>(Path + "GetFinishNumbers", date);
        }

        public static List<SelectHurryList> GetSelectHurryList(DateTime butcherDate)
        {
            return Rpc.Get<List<SelectHurryList>>(Path + "GetSelectHurryList", butcherDate);
        }

        /// <summary>
        /// Records a hurry slip of the bill's row. The server answers "lotId|recordId": lotId is empty
        /// when no lot took the heads and -1 when several lots could (isRepeat).
        /// </summary>
        public static HurryRecord InsertHurryRecord(SelectHurryList row, out bool isRepeat)
        {
            // The slip copies the bill's identifying fields from the chosen row and takes its time
            // from the station's clock.
            var record = new HurryRecord
            {
                WeightBill_ID = row.WeightBill_ID,
                B3WeighBill_ID = row.B3WeighBill_ID,
                Supplier_Name = row.Supplier_Name,
                LiveColonyHouse_Name = row.LiveColonyHouse_Name,
                HurryNumber = row.HurryNumber,
                Time = DateTime.Now
            };
            // Example: "12|345" gives record ID 345 and isRepeat false; "-1|346" gives ID 346 and
            // isRepeat true. A reply with no '|' makes reply[1] throw IndexOutOfRangeException,
            // and a non-numeric ID makes long.Parse throw FormatException.
            var reply = Rpc.Call<string>(Path + "InsertHurryRecord", Rpc.ToJson(record)).Split('|');
            // Only the exact text "-1" counts as a repeat; a real lot ID or an empty part leaves
            // isRepeat false.
            isRepeat = reply[0] == "-1";
            record.ID = long.Parse(reply[1]);
            return record;
        }

        public static int GetHurryRecordNumber(long weightBillId)
        {
            return Rpc.Call<int>(Path + "GetHurryRecordNumber", weightBillId);
        }

        public static List<HurryRecord> GetHurryRecordList(long weightBillId)
        {
            return Rpc.Get<List<HurryRecord>>(Path + "GetHurryRecordList", weightBillId);
        }

        public static HurryRecord GetHurryRecord(long id)
        {
            return Rpc.Get<HurryRecord>(Path + "GetHurryRecord", id);
        }

        /// <summary>Deletes a slip; true when several lots could take its heads back (the server's -1).</summary>
        public static bool DeleteHurryRecord(long id)
        {
            // Through the lifted comparison, a null reply or any value other than -1, such as a
            // lot ID, gives false.
            return Rpc.Call<long?>(Path + "DeleteHurryRecord", id) == -1;
        }
    }
}
