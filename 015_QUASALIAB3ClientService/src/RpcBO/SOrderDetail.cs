/*
 * Carries one order line for a form layer marked by DFClass: a local ID, an optional B3 ID and
 * weigh-bill link, a sequence number, a planned count, a colony house name and two flags.
 */
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.RpcBO
{
    [DFClass]
    public class SOrderDetail
    {
        /// <summary>
        /// ID is a non-nullable long, so a new instance reads 0 rather than null before it is set.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; } 
            set { _ID = value; }
        }

        /// <summary>
        /// B3ID and B3WeighBill_ID are the only nullable numbers, so they can stay unset while
        /// Order and PlanNumber always hold a value.
        /// </summary>
        private long? _B3ID;
        public long? B3ID
        {
            get { return _B3ID; }
            set { _B3ID = value; }
        }

        private long? _B3WeighBill_ID;
        public long? B3WeighBill_ID
        {
            get { return _B3WeighBill_ID; }
            set { _B3WeighBill_ID = value; }
        }

        private int _Order;
        public int Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        private int _PlanNumber;
        public int PlanNumber
        {
            get { return _PlanNumber; }
            set { _PlanNumber = value; }
        }


        private string _LiveColonyHouse_Name;

        public string LiveColonyHouse_Name
        {
            get { return _LiveColonyHouse_Name; }
            set { _LiveColonyHouse_Name = value; }
        }
     

        /// <summary>
        /// Both flags default to false until a caller sets them.
        /// </summary>
        private bool _IsHurryButcher;

        public bool IsHurryButcher
        {
            get { return _IsHurryButcher; }
            set { _IsHurryButcher = value; }
        }
        private bool _IsDrop;

        public bool IsDrop
        {
            get { return _IsDrop; }
            set { _IsDrop = value; }
        }
    }
}
