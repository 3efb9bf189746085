/*
 * Business interface, backed by ChoiceBoxSmartOrderBL with logging off, that loads a choice-box
 * ordering by user ID and data kind and saves it.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.Settings
{
    [BusinessInterface(typeof(ChoiceBoxSmartOrderBL))]
    [Log(Disabled = true)]
    public interface IChoiceBoxSmartOrderBL
    {
        ChoiceBoxSmartOrder Load(long userID, string datakind);
        void Save(ChoiceBoxSmartOrder order);
    }
}
