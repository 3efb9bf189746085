using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// Holds one Show flag per weighing bill. WeightBill_ID is the key and is generated as an
    /// identity value.
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("WeightBill_ID", KeyGenType.Identity)]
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
