using System;
using System.Collections.Generic;

namespace QUASALIA.B3ClientService
{
    /// <summary>
    /// A weigh bill in the list of the day, with the heads and weight of a live detail line.
    /// </summary>
    public class WeightBillList
    {
        public long ID { get; set; }
        public long? B3ID { get; set; }
        public string Car_Name { get; set; }
        public string Supplier_Name { get; set; }
        public string Employee_Name { get; set; }
        public string PurchaseType_Name { get; set; }
        public string HouseNames { get; set; }
        public decimal? SanctionMoney { get; set; }
        public string Remark { get; set; }
        public int? Number { get; set; }
        public decimal? Weight { get; set; }
        /// <summary>Both tare and gross weight are taken.</summary>
        public bool FinishWeight { get; set; }
        public int PrintNumber { get; set; }
    }

    /// <summary>
    /// The printed weigh bill; ID is the bill's B3ID.
    /// </summary>
    public class PrintWeightBill
    {
        public long? ID { get; set; }
        public string Supplier_Name { get; set; }
        public DateTime? WeighTime { get; set; }
        public string Creator { get; set; }
        public string Employee_Name { get; set; }
        public string Inspector_Name { get; set; }
        public decimal? Weight { get; set; }
        public int? Number { get; set; }
        public string HogGrade_Name { get; set; }
        public string PurchaseType_Name { get; set; }
        public string Car_Name { get; set; }
        public decimal? ShackWeight { get; set; }
        public decimal? ShackMoney { get; set; }
        public decimal? JingJianFee { get; set; }
        public decimal? DiscontMoney { get; set; }
        public List<PWeightBill_SanctionDetail> Details { get; set; }
    }
}
