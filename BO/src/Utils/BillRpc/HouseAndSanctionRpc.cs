using System;
using System.Collections.Generic;
using BO.BO.Bill;

namespace BO.Utils.BillRpc
{
    /// <summary>Inspection of weigh bills: grade, pens and defects.</summary>
    public static class HouseAndSanctionRpc
    {
        const string Path = "BillRpc/HouseAndSanctionRpc/";

        public static List<HouseAndSanctionList> GetHouseAndSanctionList(DateTime date)
        {
            return Rpc.Get<List<HouseAndSanctionList>>(Path + "GetHouseAndSanctionList", date);
        }

        public static int GetDetailTotalNumber(DateTime date)
        {
            return Rpc.Call<int>(Path + "GetDetailTotalNumber", date);
        }

        public static HouseAndSanctionEdit GetHouseAndSanctionDetail(long id)
        {
            return Rpc.Get<HouseAndSanctionEdit>(Path + "GetHouseAndSanctionDetail", id);
        }

        /// <summary>Saves the inspection as the logged-in inspector; true when the bill's lots need a manual fix.</summary>
        public static bool UpdateInsertHouseAndSanction(HouseAndSanctionEdit edit)
        {
            var user = ButcherAppContext.Context.UserConfig;
            edit.Inspector_ID = user.Employee_ID;
            edit.Inspector_Name = user.Employee_Name;
            return Rpc.Call<bool>(Path + "UpdateInsertHouseAndSanction", Rpc.ToJson(edit));
        }
    }
}
