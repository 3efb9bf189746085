/*
 * Stores named templates of organization IDs on top of the domain base-info contract, with save,
 * delete and load each addressed by template name rather than by record ID.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using System.ServiceModel;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [LogicName("权限树节点模板")]
    [BusinessInterfaceAttribute(typeof(OrganizationNodeTemplateBL))]
    public interface IOrganizationNodeTemplateBL : IDomainBaseInfoBL<QUASALIA.B3Frameworks.BO.OrganizationNodeTemplate>
    {
        /// <summary>
        /// SaveByName takes the full organization ID list for a name, and LoadByName returns one
        /// template.
        /// </summary>
        void SaveByName(string templateName, IList<long> organizationIDList);
        void DeleteByName(string templateName);
        
        [Log(Disabled=true)]
        OrganizationNodeTemplate LoadByName(string templateName);
    }
}
