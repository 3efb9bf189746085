using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// Holds one Show flag per weighing bill. WeightBill_ID, the bill's ID, is the key.
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("WeightBill_ID")]
    public class WeightBillShowRelate
    {
        private long gh;

        public long WeightBill_ID
        {
            get { return gh; }
            set { gh = value; }
        }

        private bool gi;

        public bool Show
        {
            get { return gi; }
            set { gi = value; }
        }
    }
}
