/*
 * Plain model of one order detail with its weigh bill link, sequence, counts and a drop flag.
 */
namespace QUASALIA.B3ClientService
{
    public class DropPigOrderList
    {
        public long? B3WeighBill_ID { get; set; }
        public long OrderDetail_ID { get; set; }
        public int Order { set; get; }
        public int HotFadeNumber { get; set; }

        public int PlanNumber { get; set; }
        public bool IsDrop { get; set; }

    }
}
