using System;
using System.Collections.Generic;
using BO.BO.Bill;

namespace BO.Utils.BillRpc
{
    public static class SecondOrderRpc
    {
        const string Path = "BillRpc/SecondOrderRpc/";

        /// <summary>The started lots of a kill date with their scalded counts.</summary>
        public static List<SecondOrder> GetSecondOrderList(DateTime date)
        {
            return Rpc.Get<List<SecondOrder>>(Path + "SyncSecondOrder", date);
        }

        /// <summary>Adds scalded heads to a lot; the server creates the lot's SecondOrder on the first count, whose ID is kept in main.</summary>
        public static void Insert(SecondOrder_Detail detail, SecondOrder main)
        {
            main.ID = detail.SecondOrder_ID = Rpc.Call<long>(Path + "InsertDetail", Rpc.ToJson(detail), Rpc.ToJson(main), main.OrderDetail_ID);
        }

        public static void SetFinish(long id, long orderDetailId, SecondOrder model)
        {
            model.ID = Rpc.Call<long>(Path + "SetFinish", id, orderDetailId, Rpc.ToJson(model));
        }

        public static List<SecondOrder_Detail> GetSecondOrderDetails(long id)
        {
            return Rpc.Get<List<SecondOrder_Detail>>(Path + "GetSecondOrderDetails", id);
        }

        public static void DeleteDetail(long id, long mainId, int number)
        {
            Rpc.Call<int>(Path + "DeleteDetail", id, mainId, number);
        }
    }
}
