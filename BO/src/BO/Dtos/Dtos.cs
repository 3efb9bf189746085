namespace BO.BO.Dtos
{
    /// <summary>Wire base of a synced record (the server's ClientSyncBaseDto).</summary>
    public class SyncBaseDto
    {
        public long? Service_ID { get; set; }

        public long? Client_ID { get; set; }

        public long? B3_ID { get; set; }

        public string CreateUserName { get; set; }
    }

    /// <summary>One goods of a client goods set (the server's ClientGoodsSetDto).</summary>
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
