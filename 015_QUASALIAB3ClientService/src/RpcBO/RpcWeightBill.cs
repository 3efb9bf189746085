/*
 * Groups a weigh bill for an RPC exchange: one SWeightBill header plus three arrays of child lines
 * (weight details, farmer details and sanction details), each paired with a long array under a D_
 * name. The three child types derive from SyncBase and add only nullable fields, so any value may
 * be absent. No field has an initializer, so the header and every array stay null until a caller
 * sets them. Nothing here validates the pieces or links them to each other.
 */
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.RpcBO
{
    public class RpcWeightBill
    {
        private SWeightBill _Bill;
        public SWeightBill Bill
        {
            get { return _Bill; }
            set { _Bill = value; }
        }

        /// <summary>
        /// Details stays null until assigned, so readers must tell an unset array (null) apart from
        /// a bill with no lines (empty array).
        /// </summary>
        private SWeightBill_Detail[] _Details;
        public SWeightBill_Detail[] Details
        {
            get { return _Details; }
            set { _Details = value; }
        }
        /// <summary>
        /// A plain long array kept beside Details; nothing in this class ties its entries or its
        /// length to the Details elements, so whoever fills it sets that meaning.
        /// </summary>
        private long[] _D_Details;
        public long[] D_Details
        {
            get { return _D_Details; }
            set { _D_Details = value; }
        }
        private SWeightBill_FarmerDetail[] _FarmerDetails;
        public SWeightBill_FarmerDetail[] FarmerDetails
        {
            get { return _FarmerDetails; }
            set { _FarmerDetails = value; }
        }
        private long[] _D_FarmerDetails;
        public long[] D_FarmerDetails
        {
            get { return _D_FarmerDetails; }
            set { _D_FarmerDetails = value; }
        }

        /// <summary>
        /// Sanction lines here carry only IDs and a count, while PWeightBill_SanctionDetail carries
        /// an item name and money; no conversion between the two appears in this code.
        /// </summary>
        private SWeightBill_SanctionDetail[] _SanctionDetails;
        public SWeightBill_SanctionDetail[] SanctionDetails
        {
            get { return _SanctionDetails; }
            set { _SanctionDetails = value; }
        }

        private long[] _D_SanctionDetails;
        public long[] D_SanctionDetails
        {
            get { return _D_SanctionDetails; }
            set { _D_SanctionDetails = value; }
        }
    }

    [BOClass(Exclude=true)]
    public class SWeightBill_Detail : QUASALIA.B3ClientService.BO.SyncBase
    {
        //箱数
        private int? _Number;
        //皮重
        private decimal? _PiWeight;
        //毛重
        private decimal? _MaoWeight;
        //实重
        private decimal? _Weight;
        //笼舍
        private string _LiveColonyHouse_Name;

        public int? Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        public decimal? PiWeight
        {
            get { return _PiWeight; }
            set { _PiWeight = value; }
        }
        public decimal? MaoWeight
        {
            get { return _MaoWeight; }
            set { _MaoWeight = value; }
        }

        /// <summary>
        /// Weight is stored apart from PiWeight and MaoWeight and is never derived from them here,
        /// so a caller setting gross 120.5 and tare 20.5 must also set 100 itself.
        /// </summary>
        public decimal? Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        public string LiveColonyHouse_Name
        {
            get { return _LiveColonyHouse_Name; }
            set { _LiveColonyHouse_Name = value; }
        }
    }
    [BOClass(Exclude = true)]
    public class SWeightBill_FarmerDetail : QUASALIA.B3ClientService.BO.SyncBase
    {
        /// <summary>
        /// Farmer_ID is nullable, so a farmer line can exist with no farmer linked.
        /// </summary>
        private long? _Farmer_ID;

        public long? Farmer_ID
        {
            get { return _Farmer_ID; }
            set { _Farmer_ID = value; }
        }

        private int? _Number;

        public int? Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
        private decimal? _Weight;
        public decimal? Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }
    }

    [BOClass(Exclude = true)]
    public class SWeightBill_SanctionDetail : QUASALIA.B3ClientService.BO.SyncBase
    {
        /// <summary>
        /// Sanction_ID and AbnormalItem_ID are both optional, so a line may name either one, both
        /// or neither.
        /// </summary>
        private long? _Sanction_ID;
        public long? Sanction_ID
        {
            get { return _Sanction_ID; }
            set { _Sanction_ID = value; }
        }
        private long? _AbnormalItem_ID;
        public long? AbnormalItem_ID
        {
            get { return _AbnormalItem_ID; }
            set { _AbnormalItem_ID = value; }
        }
        private int? _Number;
        public int? Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
    }
}
