/*
 * Wraps the server's WeightBillRpc calls for the weighbridge; the list and sync calls always send
 * DateTime.Today from the station's clock. UpdateOrInsert does the only local work: it sends the
 * bill and its readings as JSON, walks the server's nested reply to copy the new IDs onto the bill
 * and its lines, and then raises the local RowVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BO.BO;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO.Utils.BillRpc
{
    /// <summary>Weigh bills of the live-hog weighbridge (the day is today).</summary>
    public static class WeightBillRpc
    {
        const string Path = "BillRpc/WeightBillRpc/";

        public static List<WeightBillList> GetWeightBillList()
        {
            // This overload asks for today's bills without a car or supplier filter.
            return GetWeightBillList(null, null);
        }

        public static List<WeightBillList> GetWeightBillList(long? carId, long? supplierId)
        {
            return Rpc.Get<List<WeightBillList>>(Path + "GetWeightBillList", DateTime.Today, carId, supplierId);
        }

        /// <summary>(ID, B3ID, sanction money, pen names) of today's bills.</summary>
        public static List<CTuple<long, long?, decimal?, string>> SyncBillB3IdsAndSanctionMoney()
        {
            return Rpc.Get<List<CTuple<long, long?, decimal?, string>>>(Path + "SyncBillB3IdsAndSanctionMoney", DateTime.Today);
        }

        public static WeightBill Load(long id)
        {
            return Rpc.Get<WeightBill>(Path + "Load", id);
        }

        /// <summary>
        /// Saves the bill with its new and deleted readings, then carries the server's IDs back: the
        /// bill's, and those of new lines and farmer lines (matched by Index).
        /// </summary>
        public static bool UpdateOrInsert(WeightBill bill, List<WeightDetail> records)
        {
            // A bill that already has a Creator keeps it; only an unset one takes the current
            // user's name.
            if (bill.Creator == null) bill.Creator = ButcherAppContext.Context.UserConfig.UserName;
            // The reply has two levels: the top carries the bill's ID, each child names its line
            // list in Flag, and each grandchild pairs a line's Index, held as text in Flag, with
            // that line's new ID.
            var back = Rpc.Get<BackRpcObj>(Path + "UpdateOrInsert", Rpc.ToJson(bill), Rpc.ToJson(records));
            bill.ID = back.ID;
            foreach (var group in back.DetailBack)
            {
                foreach (var item in group.DetailBack)
                {
                    // Example: group "Details" with item Flag "2" and ID 501 sets ID 501, and the
                    // bill's ID, on every detail whose Index is 2. A non-numeric Flag makes
                    // int.Parse throw.
                    var index = int.Parse(item.Flag);
                    // Groups with any other Flag are skipped. ToList is needed because ForEach is
                    // a List<T> method.
                    if (group.Flag == "Details")
                        bill.Details.Where(x => x.Index == index).ToList().ForEach(x => { x.ID = item.ID; x.WeightBill_ID = back.ID; });
                    else if (group.Flag == "FarmerDetails")
                        bill.FarmerDetails.Where(x => x.Index == index).ToList().ForEach(x => { x.ID = item.ID; x.WeightBill_ID = back.ID; });
                }
            }
            // RowVersion is raised by one locally, not read back from the server; true is returned
            // whenever no exception was thrown.
            bill.RowVersion++;
            return true;
        }

        public static bool Delete(long id)
        {
            return Rpc.Call<bool>(Path + "DeleteBill", id);
        }

        public static List<WeightDetail> GetWeightRecord(long detailId)
        {
            return Rpc.Get<List<WeightDetail>>(Path + "GetWeightRecord", detailId);
        }

        public static PrintWeightBill GetPrintWeightBill(long id)
        {
            return Rpc.Get<PrintWeightBill>(Path + "GetPrintWeightBill", id);
        }

        /// <summary>Marks the bill printed and checked by the logged-in user.</summary>
        public static void DoCheck(long id)
        {
            // The user name travels with the ID, so the check is recorded under whoever is logged
            // in on this station.
            Rpc.Call<int>(Path + "DoCheck", id, ButcherAppContext.Context.UserConfig.UserName);
        }

        private class BackRpcObj
        {
            public long ID { get; set; }
            public string Flag { get; set; }
            public List<BackRpcObj> DetailBack { get; set; } = new List<BackRpcObj>();
        }
    }
}
