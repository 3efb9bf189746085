/*
 * Domain classes of a weigh bill and its line types. WeightBill holds the header and carries its
 * weighing and farmer lines in lists marked NonDmoProperty, so the lists travel with the object
 * but are not mapped as its own columns. Each line class points back to its bill through
 * WeightBill_ID and keeps its place in Index.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 过磅单. Its detail and farmer lines travel with it but are stored in their own tables by WeightBillRpc.
    /// </summary>
    [Serializable]
    public class WeightBill : SyncBill, IWithRowVersion
    {
        public virtual int RowVersion { get; set; }
        /// <summary>
        /// Each referenced item is kept on the bill as an ID together with its name.
        /// </summary>
        public virtual DateTime? WeighTime { get; set; }
        public virtual long? Employee_ID { get; set; }
        public virtual string Employee_Name { get; set; }
        public virtual long? Supplier_ID { get; set; }
        public virtual string Supplier_Name { get; set; }
        public virtual long? Zone_ID { get; set; }
        public virtual string Zone_Name { get; set; }
        /// <summary>
        /// This ID is a short, unlike the other IDs of the bill, which are long.
        /// </summary>
        public virtual short? PurchaseType_ID { get; set; }
        public virtual string PurchaseType_Name { get; set; }
        public virtual long? Car_ID { get; set; }
        public virtual string Car_Name { get; set; }
        public virtual long? LiveVarieties_ID { get; set; }
        public virtual string LiveVarieties_Name { get; set; }
        public virtual long? HogGrade_ID { get; set; }
        public virtual string HogGrade_Name { get; set; }
        public virtual long? Inspector_ID { get; set; }
        public virtual string Inspector_Name { get; set; }
        /// <summary>笼舍, the pens of the bill joined by commas</summary>
        public virtual string HouseNames { get; set; }
        public virtual decimal? SanctionMoney { get; set; }
        public virtual int PrintNumber { get; set; }
        public virtual decimal? ShackWeight { get; set; }
        public virtual decimal? ShackPrice { get; set; }
        public virtual decimal? ShackMoney { get; set; }
        public virtual decimal? JingJianFee { get; set; }
        public virtual decimal? DiscontMoney { get; set; }
        public virtual string AnimalTestNumber { get; set; }
        public virtual DateTime? AnimalTestDate { get; set; }
        public virtual string AnimalTestMan { get; set; }
        public virtual string Remark { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new bill can take lines at once without a null check.
        /// </summary>
        [NonDmoProperty]
        public List<WeightBill_Detail> Details { get; set; } = new List<WeightBill_Detail>();

        [NonDmoProperty]
        public List<WeightBill_FarmerDetail> FarmerDetails { get; set; } = new List<WeightBill_FarmerDetail>();
    }

    /// <summary>
    /// 过磅明细: the head count and weights of one weighing line.
    /// </summary>
    [Serializable]
    public class WeightBill_Detail : SyncBase
    {
        public virtual long WeightBill_ID { get; set; }
        /// <summary>
        /// Position of the line within its bill.
        /// </summary>
        public virtual int Index { get; set; }
        public virtual int? Number { get; set; }
        /// <summary>
        /// Tare and gross weights are kept beside Weight; nothing in this class derives one from
        /// the others.
        /// </summary>
        public virtual decimal? PiWeight { get; set; }
        public virtual decimal? MaoWeight { get; set; }
        public virtual decimal? Weight { get; set; }
    }

    /// <summary>
    /// 货主明细: heads and weight a farmer delivered on the bill.
    /// </summary>
    [Serializable]
    public class WeightBill_FarmerDetail : SyncBase
    {
        public virtual long WeightBill_ID { get; set; }
        /// <summary>
        /// Position of the farmer line within its bill.
        /// </summary>
        public virtual int Index { get; set; }
        public virtual long? Farmer_ID { get; set; }
        public virtual string Farmer_Name { get; set; }
        public virtual int? Number { get; set; }
        public virtual decimal? Weight { get; set; }
    }

    /// <summary>
    /// 处罚明细: a penalty of the inspection; Money comes back from B3 on upload.
    /// </summary>
    [Serializable]
    public class WeightBill_SanctionDetail : SyncBase
    {
        /// <summary>
        /// Unlike the weighing and farmer lines, penalty lines have no list on WeightBill.
        /// </summary>
        public virtual long WeightBill_ID { get; set; }
        public virtual int Index { get; set; }
        public virtual long? Sanction_ID { get; set; }
        public virtual long? AbnormalItem_ID { get; set; }
        public virtual string AbnormalItem_Name { get; set; }
        public virtual int? Number { get; set; }
        public virtual decimal? Money { get; set; }
    }
}
