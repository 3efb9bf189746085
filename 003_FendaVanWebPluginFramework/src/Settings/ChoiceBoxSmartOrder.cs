/*
 * Persisted record in WPF_ChoiceBoxSmartOrder, keyed by user ID and data kind with no generated
 * key values, holding a required Order string of up to 4000 characters.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
namespace FendaVan.WebPluginFramework.Settings
{
    [BOClass]
    [MapToTable("WPF_ChoiceBoxSmartOrder")]
    [KeyField("UserID", KeyGenType.None)]
    [KeyField("DataKind", KeyGenType.None)]
    public class ChoiceBoxSmartOrder
    {

        public long UserID { get; set; }

        public string DataKind { get; set; }
        [DbColumn(AllowNull = false, Length = 4000)]
        public string Order { get; set; }
    }



}
