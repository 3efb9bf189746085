/*
 * Keeps named templates of domain user IDs on the domain base-info contract, so save, delete and
 * load all work by template name instead of record ID.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using System.ServiceModel;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(OrganizationUserTemplateBL))]
    public interface IOrganizationUserTemplateBL : IDomainBaseInfoBL<OrganizationUserTemplate>
    {
        void SaveByName(string templateName, IList<long> domainUserIDList);
        void DeleteByName(string templateName);

        [Log(Disabled=true)]
        OrganizationUserTemplate LoadByName(string templateName);
    }
}
