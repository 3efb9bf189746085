/*
 * Holds one sanction line for display: an abnormal item's name with a nullable count and money
 * amount, each a plain get/set pair over a backing field with no checks.
 */
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService
{
    public class PWeightBill_SanctionDetail
    {
        private string _AbnormalItem_Name;

        public string AbnormalItem_Name
        {
            get { return _AbnormalItem_Name; }
            set { _AbnormalItem_Name = value; }
        }
        private int? _Number;

        public int? Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        private decimal? _Money;

        public decimal? Money
        {
            get { return _Money; }
            set { _Money = value; }
        }
    }
}
