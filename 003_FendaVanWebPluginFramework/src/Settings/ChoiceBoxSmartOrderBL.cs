/*
 * Loads and stores ChoiceBoxSmartOrder records through the business session, addressing each
 * record by its user ID and data kind key.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.Settings
{
    public class ChoiceBoxSmartOrderBL : BusinessClass,  IChoiceBoxSmartOrderBL
    {
        public ChoiceBoxSmartOrder Load(long userID, string datakind)
        {
            PropertyHash hash=new PropertyHash(2);
            hash["UserID"] = userID;
            hash["DataKind"] = datakind;
            return (ChoiceBoxSmartOrder)Session.Load(new DmoIdentity(typeof(ChoiceBoxSmartOrder), hash));
        }

        public void Save(ChoiceBoxSmartOrder order)
        {
            // Save first loads by the same composite key: an existing record is queued as an
            // update, otherwise the order is queued as a new row.
            if (Load(order.UserID, order.DataKind) != null)
                Session.AddUpdate(order);
            else
                Session.AddNew(order);
        }


     

    }
}
