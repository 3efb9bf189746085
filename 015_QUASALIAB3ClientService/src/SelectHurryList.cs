/*
 * Plain model of one weigh bill row with supplier and pen names, weighed count and chosen count.
 */
namespace QUASALIA.B3ClientService
{
    /// <summary>
    /// 选择催宰列表的模型
    /// </summary>
    public class SelectHurryList
    {
        public long WeightBill_ID { get; set; }
        /// <summary>
        /// May be null, unlike WeightBill_ID.
        /// </summary>
        public long? B3WeighBill_ID { get; set; }
        public string Supplier_Name { get; set; }
        public string LiveColonyHouse_Name { get; set; }
        public int WeightNumber { get; set; }
        public int HurryNumber { get; set; }
    }
}
