/*
 * Serializable data shape for a client goods setting: the applying client, a name, and the goods
 * ID, name, code and spec.
 */
using System;

namespace QUASALIA.B3ClientService.Rpcs.RpcBO.Bill
{
    [Serializable]
    public class ClientGoodsSetDto
    {
        public string ApplyClient { get; set; }
        public string Name { get; set; }
        public long Goods_ID { get; set; }
        public string Goods_Name { get; set; }
        public string Goods_Code { get; set; }
        public string Goods_Spec { get; set; }
    }
}
