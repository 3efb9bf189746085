/*
 * Maintains the many-to-many link between domain users and organizations, stored as
 * DomainUser_Rel_Organization rows. It can be edited from either side. Each save method replaces
 * the whole set for one user or one organization: it deletes the existing links, then inserts one
 * row per ID given. The two getters read the same table back from each side.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BL
{
    public class OrganizationBL : DomainTreeBaseInfoBL<Organization>, IOrganizationBL
    {
        /// <summary>
        /// Replace-all semantics: an empty list leaves the user in no organization. Each list entry
        /// adds its own row, so a repeated ID gives a repeated link.
        /// </summary>
        public void SaveUserOrganizations(long domainUserID, IEnumerable<long> organizationIDList)
        {
            var dq = new DQDeleteDom(typeof(DomainUser_Rel_Organization));
            dq.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", domainUserID));
            Session.ExecuteNonQuery(dq);//先把原来的删了
            foreach (var organizationID in organizationIDList)
            {
                Session.AddNew(new DomainUser_Rel_Organization
                {
                    DomainUser_ID = domainUserID,
                    Organization_ID = organizationID
                });
            }
        }

        /// <summary>
        /// The mirror of SaveUserOrganizations, keyed on the organization. It drops all current
        /// members, then links each user ID in the list.
        /// </summary>
        public void SaveOrganizationUsers(long organizationID, IEnumerable<long> domainUserIDList)
        {
            var dq = new DQDeleteDom(typeof(DomainUser_Rel_Organization));
            dq.Where.Conditions.Add(DQCondition.EQ("Organization_ID", organizationID));
            Session.ExecuteNonQuery(dq);//先把原来的删了
            foreach (var domainUserID in domainUserIDList)
            {
                Session.AddNew(new DomainUser_Rel_Organization
                {
                    DomainUser_ID = domainUserID,
                    Organization_ID = organizationID
                });
            }
        }

        /// <summary>
        /// Returns the Organization_ID column of the user's link rows, in no explicit order.
        /// </summary>
        public System.Collections.Generic.IList<long> GetUserOrganizationIDs(long domainUserID)
        {
            var dq = new DQueryDom(new Forks.EnterpriseServices.DomainObjects2.JoinAlias(typeof(DomainUser_Rel_Organization)));
            dq.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", domainUserID));
            dq.Columns.Add(DQSelectColumn.Field("Organization_ID"));
            return dq.EExecuteList<long>(Session);
        }

        /// <summary>
        /// Returns the DomainUser_ID column of the organization's link rows, in no explicit order.
        /// </summary>
        public System.Collections.Generic.IList<long> GetOrganizationDomainUserIDs(long organizationID)
        {
            var dq = new DQueryDom(new Forks.EnterpriseServices.DomainObjects2.JoinAlias(typeof(DomainUser_Rel_Organization)));
            dq.Where.Conditions.Add(DQCondition.EQ("Organization_ID", organizationID));
            dq.Columns.Add(DQSelectColumn.Field("DomainUser_ID"));
            return dq.EExecuteList<long>(Session);
        }
    }
}
