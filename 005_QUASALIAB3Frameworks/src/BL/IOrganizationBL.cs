/*
 * Extends the domain tree contract for Organization with links between domain users and
 * organizations that can be saved and read from either side.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(OrganizationBL))]
    public interface IOrganizationBL : IDomainTreeBaseInfoBL<QUASALIA.B3Frameworks.BO.Organization>
    {
        /// <summary>
        /// The two save methods take one ID plus a list of IDs from opposite ends, and the two Get
        /// methods below read back from the same two ends with Log(Disabled = true).
        /// </summary>
        [LogicName("保存用户权限树")]
        void SaveUserOrganizations(long domainUserID, IEnumerable<long> organizationIDList);

        [LogicName("保存权限树用户")]
        void SaveOrganizationUsers(long organizationID, IEnumerable<long> domainUserIDList);

        [Log(Disabled = true)]
        IList<long> GetUserOrganizationIDs(long domainUserID);

        [Log(Disabled = true)]
        IList<long> GetOrganizationDomainUserIDs(long organizationID);
    }
}
