/*
 * Declares plain data shapes for a weigh bill and its parts, with no behavior. WeightBill owns its
 * Details and FarmerDetails lists. Pen and sanction lines point back to a bill by WeightBill_ID,
 * and a WeightDetail points to a bill line by WeightBill_Detail_ID. The list and print shapes
 * flatten a bill for display.
 */
using System;
using System.Collections.Generic;

namespace BO.BO
{
    // Client copies of the plant server's weigh-bill shapes (015).

    public class WeightBill
    {
        /// <summary>
        /// ID is the bill's own key, and B3ID stays null while B3 has no bill for it.
        /// </summary>
        public long ID { get; set; }
        public long? B3ID { get; set; }
        public int RowVersion { get; set; }
        public DateTime? WeighTime { get; set; }
        public long? Employee_ID { get; set; }
        public string Employee_Name { get; set; }
        public long? Supplier_ID { get; set; }
        public string Supplier_Name { get; set; }
        public long? Zone_ID { get; set; }
        public string Zone_Name { get; set; }
        public short? PurchaseType_ID { get; set; }
        public string PurchaseType_Name { get; set; }
        public long? Car_ID { get; set; }
        /// <summary>
        /// Each reference comes as an ID and a name, both nullable, so either one may be missing.
        /// </summary>
        public string Car_Name { get; set; }
        public long? LiveVarieties_ID { get; set; }
        public string LiveVarieties_Name { get; set; }
        public long? HogGrade_ID { get; set; }
        public string HogGrade_Name { get; set; }
        public decimal? ShackWeight { get; set; }
        public decimal? ShackPrice { get; set; }
        public decimal? ShackMoney { get; set; }
        public decimal? JingJianFee { get; set; }
        public decimal? DiscontMoney { get; set; }
        public string AnimalTestNumber { get; set; }
        public DateTime? AnimalTestDate { get; set; }
        public string AnimalTestMan { get; set; }
        public string Remark { get; set; }
        /// <summary>The login that made the bill; the plant server uploads it to B3 with that user's ticket.</summary>
        public string Creator { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so lines can be added at once and a bill with
        /// no lines carries empty lists.
        /// </summary>
        public List<WeightBill_Detail> Details { get; set; } = new List<WeightBill_Detail>();
        public List<WeightBill_FarmerDetail> FarmerDetails { get; set; } = new List<WeightBill_FarmerDetail>();
    }

    public class WeightBill_Detail
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public int Index { get; set; }
        public int? Number { get; set; }
        public decimal? MaoWeight { get; set; }
        public decimal? PiWeight { get; set; }
        public decimal? Weight { get; set; }
    }

    public class WeightBill_FarmerDetail
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public long? Farmer_ID { get; set; }
        public string Farmer_Name { get; set; }
        public int Index { get; set; }
        public int? Number { get; set; }
        public decimal? Weight { get; set; }
        public bool DeleteState { get; set; }
    }

    /// <summary>
    /// WeightBill holds no pen or sanction lines; HouseAndSanctionEdit carries both lists for a
    /// bill.
    /// </summary>
    public class WeightBill_HouseDetail
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public int Index { get; set; }
        public long? LiveColonyHouse_ID { get; set; }
        public string LiveColonyHouse_Name { get; set; }
    }

    public class WeightBill_SanctionDetail
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public int Index { get; set; }
        public long? Sanction_ID { get; set; }
        public long? AbnormalItem_ID { get; set; }
        public string AbnormalItem_Name { get; set; }
        public int? Number { get; set; }
    }

    /// <summary>One scale reading of a weigh-bill line; Delete asks the server to drop it.</summary>
    public class WeightDetail
    {
        public long ID { get; set; }
        public long WeightBill_Detail_ID { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Weight is a plain decimal, unlike the nullable weights of a bill line, so a reading
        /// always has a number; only Time may be null.
        /// </summary>
        public decimal Weight { get; set; }
        public DateTime? Time { get; set; }
        public bool Delete { get; set; }
    }

    /// <summary>
    /// Its members match the server's WeightBillList by name, in a different order.
    /// </summary>
    public class WeightBillList
    {
        public long ID { get; set; }
        public long? B3ID { get; set; }
        public string Car_Name { get; set; }
        public string Supplier_Name { get; set; }
        public string Employee_Name { get; set; }
        public string PurchaseType_Name { get; set; }
        public int? Number { get; set; }
        public decimal? Weight { get; set; }
        public string Remark { get; set; }
        public bool FinishWeight { get; set; }
        public int PrintNumber { get; set; }
        public decimal? SanctionMoney { get; set; }
        public string HouseNames { get; set; }
    }

    /// <summary>The printed weigh bill (fields the print template binds).</summary>
    public class PrintWeightBill
    {
        /// <summary>
        /// This holds the bill's B3 number rather than its local ID, so it is null while the bill
        /// has none.
        /// </summary>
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
        /// <summary>
        /// On the server the detail type is PWeightBill_SanctionDetail; PrintSanctionDetail matches
        /// it by member name. This list has no initializer, so unlike the bill's lists it is null
        /// until set.
        /// </summary>
        public List<PrintSanctionDetail> Details { get; set; }
    }

    public class PrintSanctionDetail
    {
        public string AbnormalItem_Name { get; set; }
        public int? Number { get; set; }
        /// <summary>
        /// Money is nullable, so a line with no amount stays null rather than zero.
        /// </summary>
        public decimal? Money { get; set; }
    }
}
