using System;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// A goods item of a client goods set.
    /// </summary>
    [Serializable]
    public class ClientGoodsSet_Detail : QUASALIA.B3Frameworks.BO.Base
    {
        public long ClientGoodsSet_ID { get; set; }
        public long Goods_ID { get; set; }
        public string Goods_Name { get; set; }
        public string Goods_Code { get; set; }
        public string Goods_Spec { get; set; }
    }
}
