/*
 * Row linking a weighing bill, by WeightBill_ID, to an optional house by ID and name, with an
 * Index and an optional Number.
 */
using System;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    public class WeightBill_HouseDetail : SyncBase
    {
        private long gv;
        private int gw;
        private long? gx;
        private string gy;
        private int? gz;

        public long WeightBill_ID
        {
            get { return gv; }
            set { gv = value; }
        }

        public int Index
        {
            get { return gw; }
            set { gw = value; }
        }

        /// <summary>
        /// The house ID and Number are nullable, so a row can exist without a house or a count.
        /// WeightBill_ID and Index are not nullable and default to zero.
        /// </summary>
        public long? LiveColonyHouse_ID
        {
            get { return gx; }
            set { gx = value; }
        }

        public string LiveColonyHouse_Name
        {
            get { return gy; }
            set { gy = value; }
        }

        public int? Number
        {
            get { return gz; }
            set { gz = value; }
        }
    }
}
