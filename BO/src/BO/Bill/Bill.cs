using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO.BO.Bill
{
    // Client copies of the plant server's bill shapes (015); members a server list does not send are computed here.

    public class SecondOrder
    {
        public long ID { get; set; }
        public long OrderDetail_ID { get; set; }
        public int Order { get; set; }
        public int PlanNumber { get; set; }
        public int HotFadeNumber { get; set; }
        public bool IsOk { get; set; }
        public bool Finish { get; set; }
    }

    public class SecondOrder_Detail
    {
        public long ID { get; set; }
        public long SecondOrder_ID { get; set; }
        public int Number { get; set; }
        public DateTime Time { get; set; }
    }

    public class OrderDetail
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public long? B3WeighBill_ID { get; set; }
        public int Order { get; set; }
        public int PlanNumber { get; set; }
        public string LiveColonyHouse_Name { get; set; }
        public string Supplier_Name { get; set; }
        public bool IsHurryButcher { get; set; }
        public bool SecondarySplit { get; set; }
        public int OrderState { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>The login that made the lot; the plant server uploads it to B3 with that user's ticket.</summary>
        public string Creator { get; set; }

        /// <summary>Queue rank: waiting lots (state 0) first, then started (10), then finished (20).</summary>
        public int Doing { get { return OrderState; } }
    }

    public class NeedOrderEntity
    {
        public long WeightBill_ID { get; set; }
        public bool Show { get; set; }
        public long? B3ID { get; set; }
        public string Supplier_Name { get; set; }
        public string HouseNames { get; set; }
        public int Number { get; set; }
        public int AlreadyNumber { get; set; }
        public DateTime WeighTime { get; set; }

        /// <summary>Heads not yet scheduled.</summary>
        public int LastNumber { get { return Number - AlreadyNumber; } }
    }

    public class SelectHurryList
    {
        public long WeightBill_ID { get; set; }
        public long? B3WeighBill_ID { get; set; }
        public string Supplier_Name { get; set; }
        public string LiveColonyHouse_Name { get; set; }
        public int WeightNumber { get; set; }
        public int HurryNumber { get; set; }
    }

    public class HurryRecord
    {
        public long ID { get; set; }
        public long WeightBill_ID { get; set; }
        public long? B3WeighBill_ID { get; set; }
        public string Supplier_Name { get; set; }
        public string LiveColonyHouse_Name { get; set; }
        public long? ToOrderDetail_ID { get; set; }
        public int? Order { get; set; }
        public int HurryNumber { get; set; }
        public DateTime Time { get; set; }

        /// <summary>Heads of the bill, printed on the slip.</summary>
        public int TotalNumber { get; set; }
    }

    public class HouseAndSanctionList
    {
        public long ID { get; set; }
        public long? B3ID { get; set; }
        public string Employee_Name { get; set; }
        public string Supplier_Name { get; set; }
        public int? Number { get; set; }
        public string HouseNames { get; set; }

        /// <summary>Pens are assigned once the bill has pen names.</summary>
        public bool AlreadyHouse { get { return !string.IsNullOrEmpty(HouseNames); } }
    }

    public class HouseAndSanctionEdit
    {
        public long ID { get; set; }
        public long? HogGrade_ID { get; set; }
        public string HogGrade_Name { get; set; }
        public long? Inspector_ID { get; set; }
        public string Inspector_Name { get; set; }
        public int? Number { get; set; }
        public List<WeightBill_HouseDetail> HouseDetails { get; set; } = new List<WeightBill_HouseDetail>();
        public List<WeightBill_SanctionDetail> SanctionDetails { get; set; } = new List<WeightBill_SanctionDetail>();
    }

    public class GradeAndWeight
    {
        public long OrderDetail_ID { get; set; }
        public int Order { get; set; }
        public int Number { get; set; }

        /// <summary>Carcasses graded here for the lot (local database).</summary>
        public int Already { get; set; }

        /// <summary>Marked finished here (local database).</summary>
        public bool Finish { get; set; }
    }

    /// <summary>A weighing or grade of the grading station, kept locally (key SID) and pushed to the server (ID).</summary>
    [MapToTable("GradeAndWeight_Detail")]
    [KeyField("SID", KeyGenType.Identity)]
    public class GradeAndWeight_Detail
    {
        public long ID { get; set; }
        public long SID { get; set; }
        public int Index { get; set; }
        public long? OrderDetail_ID { get; set; }
        public int? Order { get; set; }
        public DateTime? Date { get; set; }
        public short? Technics { get; set; }
        public string Technics_Name { get; set; }
        public long Livestock_ID { get; set; }
        public string Livestock_Name { get; set; }
        public decimal? Weight { get; set; }
        public DateTime Time { get; set; }
        public bool IsDrop { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSynced { get; set; }
    }

    /// <summary>A lot marked finished on the grading station.</summary>
    [MapToTable("GradeFinish")]
    [KeyField("ID", KeyGenType.Identity)]
    public class GradeFinish
    {
        public long ID { get; set; }
        public int Order { get; set; }
        public DateTime Date { get; set; }
        public short Technics { get; set; }
    }

    public class DataConfirmList
    {
        public int Order { get; set; }
        public int PlanNumber { get; set; }
        public int HotFadeNumber { get; set; }

        /// <summary>Heads skinned (毛剥): the plan less the scalded ones.</summary>
        public int MaoNumber { get { return PlanNumber - HotFadeNumber; } }
    }
}
