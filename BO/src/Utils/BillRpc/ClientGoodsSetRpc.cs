using System.Collections.Generic;
using BO.BO.Dtos;

namespace BO.Utils.BillRpc
{
    public static class ClientGoodsSetRpc
    {
        /// <summary>The goods sets the plant server keeps for the client stations.</summary>
        public static List<ClientGoodsSetDto> GetList()
        {
            return Rpc.Get<List<ClientGoodsSetDto>>("BillRpc/ClientGoodsSetRpc/GetList");
        }
    }
}
