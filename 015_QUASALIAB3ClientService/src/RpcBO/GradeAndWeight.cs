/*
 * Plain data holder that pairs an order detail ID with an Order value and a Number.
 */
namespace QUASALIA.B3ClientService.RpcBO
{
    public class GradeAndWeight
    {
        public long OrderDetail_ID { get; set; }
        public int Order { get; set; }

        public int Number { get; set; }
    }
}
