/*
 * Domain classes for slaughter lots and their second-split records. Properties carrying
 * ReferenceTo and Join take their values from a related row: a lot reads them from its weigh bill
 * through WeightBill_ID, and a second-split record reads them from its lot through OrderDetail_ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 排宰顺序: one slaughter lot of a weigh bill. OrderState is 0 waiting, 10 scalding counted, 20 finished.
    /// The weigh bill's B3ID, supplier and pens are read through WeightBill_ID.
    /// </summary>
    [Serializable]
    public class OrderDetail : SyncBill, IWithRowVersion
    {
        public virtual int RowVersion { get; set; }
        public virtual long WeightBill_ID { get; set; }

        /// <summary>
        /// Holds the weigh bill's B3ID, found by matching this lot's WeightBill_ID to the bill's
        /// ID.
        /// </summary>
        [ReferenceTo(typeof(WeightBill), "B3ID")]
        [Join("WeightBill_ID", "ID")]
        public virtual long? B3WeighBill_ID { get; set; }

        [ReferenceTo(typeof(WeightBill), "Supplier_Name")]
        [Join("WeightBill_ID", "ID")]
        public virtual string Supplier_Name { get; set; }

        /// <summary>
        /// Maps to the bill's HouseNames, so it holds all pens of the bill joined by commas, not
        /// the name of a single pen.
        /// </summary>
        [ReferenceTo(typeof(WeightBill), "HouseNames")]
        [Join("WeightBill_ID", "ID")]
        public virtual string LiveColonyHouse_Name { get; set; }

        public virtual DateTime? Date { get; set; }
        /// <summary>
        /// The lot's place in the slaughter sequence; SecondOrder reads this field and PlanNumber
        /// through its join.
        /// </summary>
        public virtual int Order { get; set; }
        public virtual int PlanNumber { get; set; }
        public virtual int OrderState { get; set; }
        public virtual bool IsHurryButcher { get; set; }
        public virtual bool SecondarySplit { get; set; }
        public virtual bool IsDrop { get; set; }
        public virtual long? B3MainID { get; set; }
        public virtual long? AccountingUnit_ID { get; set; }
    }

    /// <summary>
    /// 二次分割 (scalding count) of a lot; Order and PlanNumber are read from the lot.
    /// </summary>
    [Serializable]
    public class SecondOrder : QUASALIA.B3Frameworks.BO.Base, IWithRowVersion
    {
        public virtual long OrderDetail_ID { get; set; }

        /// <summary>
        /// Declared nullable although the lot's Order is a plain int.
        /// </summary>
        [ReferenceTo(typeof(OrderDetail), "Order")]
        [Join("OrderDetail_ID", "ID")]
        public virtual int? Order { get; set; }

        [ReferenceTo(typeof(OrderDetail), "PlanNumber")]
        [Join("OrderDetail_ID", "ID")]
        public virtual int? PlanNumber { get; set; }

        /// <summary>烫褪头数</summary>
        public virtual int HotFadeNumber { get; set; }
        public virtual bool IsOk { get; set; }
        public virtual bool Finish { get; set; }
        public virtual bool FinishGrade { get; set; }
        public virtual bool Sync { get; set; }
        public virtual DateTime ModifyTime { get; set; }
        public virtual int RowVersion { get; set; }
    }
}
