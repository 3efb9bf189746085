using System;
using System.Collections.Generic;
using BO.BO.BaseInfo;
using BO.BO.Bill;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO.Utils.BillRpc
{
    /// <summary>Grading station: lots to grade, carcass deductions, data check.</summary>
    public static class GradeAndWeightRpc
    {
        const string Path = "BillRpc/GradeAndWeightRpc/";

        /// <summary>The scalded (isTang) or skinned lots of a kill date, with this station's graded count and finish marks.</summary>
        public static List<GradeAndWeight> GetGradeAndWeightList(DateTime date, bool isTang)
        {
            var list = Rpc.Get<List<GradeAndWeight>>(Path + "GetGradeAndWeightList", date, isTang);
            LocalGradeAndWeightBL.FillLocalState(list, date, (short)(isTang ? 0 : 1));
            return list;
        }

        public static List<BodyDiscontItem> GetBodyDiscontItem()
        {
            return Rpc.Get<List<BodyDiscontItem>>(Path + "GetBodyDiscontItemSetting");
        }

        /// <summary>Saves (item ID, deduction) pairs.</summary>
        public static void SaveBodyDiscontItem(List<CTuple<long, decimal?>> disconts)
        {
            Rpc.Call<int>(Path + "SaveBodyDiscontItemSetting", Rpc.ToJson(disconts));
        }

        public static List<DataConfirmList> GetDataConfirmList(DateTime date, int? order)
        {
            return Rpc.Get<List<DataConfirmList>>(Path + "GetDataConfirmList", date, order);
        }

        /// <summary>Sends one local record (insert, update or delete by its flags); returns its server ID.</summary>
        public static long UpdateOrInsertDetailOrDelete(GradeAndWeight_Detail detail)
        {
            return Rpc.Call<long>(Path + "UpdateOrInsertDetailOrDelete", Rpc.ToJson(detail));
        }
    }
}
