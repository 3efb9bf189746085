/*
 * One weight reading with a type, a decimal weight and an optional time, tied to a bill detail row
 * by WeightBill_Detail_ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    public class WeightDetail : Base
    {
        private long hh;
        private string hi;
        private decimal hj;
        private DateTime? hk;
        private bool hl;


        public long WeightBill_Detail_ID
        {
            get { return hh; }
            set { hh = value; }
        }

        public string Type
        {
            get { return hi; }
            set { hi = value; }
        }

        public decimal Weight
        {
            get { return hj; }
            set { hj = value; }
        }

        public DateTime? Time
        {
            get { return hk; }
            set { hk = value; }
        }

        /// <summary>
        /// NonDmoProperty keeps Delete out of the persisted columns. It is an in-memory mark only
        /// and reads false on a freshly built object.
        /// </summary>
        [NonDmoProperty]
        public bool Delete
        {
            get { return hl; }
            set { hl = value; }
        }
    }
}
