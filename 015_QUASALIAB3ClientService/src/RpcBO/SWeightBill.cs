/*
 * Holds the flat header of a weigh bill for upload, with no methods. Each reference travels as a
 * nullable ID plus its display name, and each amount is a nullable decimal, so an unset value
 * stays null rather than zero.
 */
using System;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.RpcBO
{
    /// <summary>
    /// The header of a weigh bill as it is uploaded to B3 (copied from WeightBill by field name); B3ID names B3's bill.
    /// </summary>
    [BOClass(Exclude = true)]
    public class SWeightBill : QUASALIA.B3ClientService.BO.SyncBase
    {
        /// <summary>
        /// Null while B3 has no bill for this one.
        /// </summary>
        public long? B3ID { get; set; }
        public string Creator { get; set; }
        public DateTime? WeighTime { get; set; }
        public long? Employee_ID { get; set; }
        public string Employee_Name { get; set; }
        public long? Supplier_ID { get; set; }
        public string Supplier_Name { get; set; }
        public long? Zone_ID { get; set; }
        public string Zone_Name { get; set; }
        /// <summary>
        /// PurchaseType_ID is a short, while the other IDs here are longs.
        /// </summary>
        public short? PurchaseType_ID { get; set; }
        public string PurchaseType_Name { get; set; }
        public long? Car_ID { get; set; }
        public string Car_Name { get; set; }
        public long? LiveVarieties_ID { get; set; }
        public string LiveVarieties_Name { get; set; }
        public long? HogGrade_ID { get; set; }
        public string HogGrade_Name { get; set; }
        public long? Inspector_ID { get; set; }
        public string Inspector_Name { get; set; }
        /// <summary>
        /// HouseNames carries the pen names as one string, not as pen lines.
        /// </summary>
        public string HouseNames { get; set; }
        public decimal? ShackWeight { get; set; }
        public decimal? ShackPrice { get; set; }
        public decimal? ShackMoney { get; set; }
        public decimal? JingJianFee { get; set; }
        public decimal? DiscontMoney { get; set; }
        public string AnimalTestNumber { get; set; }
        /// <summary>
        /// The animal test number, date and man are separate nullable fields, so any of them can be
        /// sent without the others.
        /// </summary>
        public DateTime? AnimalTestDate { get; set; }
        public string AnimalTestMan { get; set; }
        public string Remark { get; set; }
    }
}
