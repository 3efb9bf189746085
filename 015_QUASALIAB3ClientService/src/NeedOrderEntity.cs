using System;

namespace QUASALIA.B3ClientService
{
    /// <summary>
    /// A weigh bill of the day whose weighed heads are not all scheduled: Number weighed, AlreadyNumber scheduled.
    /// </summary>
    public class NeedOrderEntity
    {
        public long WeightBill_ID { get; set; }
        public long? B3ID { get; set; }
        public string Supplier_Name { get; set; }
        public string HouseNames { get; set; }
        public int Number { get; set; }
        public int AlreadyNumber { get; set; }
        public DateTime WeighTime { get; set; }
        public bool Show { get; set; }
    }
}
