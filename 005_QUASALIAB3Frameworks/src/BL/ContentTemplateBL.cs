/*
 * Finds a ContentTemplate by name within the current domain. It filters on both Domain_ID and Name
 * and returns the first matching row, or null when there is none.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BO;
using Forks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.Tasks;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class ContentTemplateBL : DomainBaseInfoBL<ContentTemplate>, IContentTemplateBL
    {
        public ContentTemplate LoadByName(string name)
        {
            // Both conditions are added to the same DQGroupCondition, so a row must match the
            // current Domain_ID and the given Name together.
            var dq = new DmoQuery(typeof(ContentTemplate));
            (dq.Where as DQGroupCondition).Conditions.Add(
                    DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            (dq.Where as DQGroupCondition).Conditions.Add(
                    DQCondition.EQ("Name", name));
            var dmoList = this.Session.ExecuteList(dq);

            // No ordering is set on the query, so the template returned is simply the first one in
            // the list the session returns.
            if (dmoList.Count == 0) return null;
            return (ContentTemplate)dmoList[0];
        }
    }
}
