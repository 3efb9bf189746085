using System.Collections.Generic;
using QUASALIA.B3ClientService.BO;

namespace QUASALIA.B3ClientService
{
    /// <summary>
    /// A weigh bill of the day in the inspection list, with the heads of one live detail line.
    /// </summary>
    public class HouseAndSanctionList
    {
        public long ID { get; set; }
        public long? B3ID { get; set; }
        public string Employee_Name { get; set; }
        public string Supplier_Name { get; set; }
        public string HouseNames { get; set; }
        public int? Number { get; set; }
    }

    /// <summary>
    /// The inspection of a weigh bill (ID): grade, inspector, head count, pens and penalties.
    /// </summary>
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
}
