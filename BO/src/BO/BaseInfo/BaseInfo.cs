namespace BO.BO.BaseInfo
{
    /// <summary>A lookup entry of the server's BaseInfoRpc lists: PhyName is the ID, DisplayName the name.</summary>
    public class WordPair
    {
        public string DisplayName { get; set; }

        public string PhyName { get; set; }
    }

    public class Sanction
    {
        public long ID { get; set; }

        public long AbnormalItem_ID { get; set; }

        public string AbnormalItem_Name { get; set; }
    }

    /// <summary>A carcass deduction item and its deduction (kg).</summary>
    public class BodyDiscontItem
    {
        public long ID { get; set; }

        public string Name { get; set; }

        public decimal? Discont { get; set; }
    }
}
