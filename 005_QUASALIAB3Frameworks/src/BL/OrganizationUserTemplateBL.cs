/*
 * Same save, delete and load flow as the organization node template logic, applied to named lists
 * of domain user IDs. Templates are keyed by the current domain ID and the name. SaveByName asks
 * LoadByName whether the name exists and then inserts or updates. DeleteByName removes by both
 * keys and throws if nothing matched.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class OrganizationUserTemplateBL : DomainBaseInfoBL<OrganizationUserTemplate>, IOrganizationUserTemplateBL
    {
        public void SaveByName(string templateName, IList<long> domainUserIDList)
        {
            // A name missing in the current domain gives null here and leads to a new template
            // owned by that domain.
            OrganizationUserTemplate template = LoadByName(templateName);
            var isNew = false;
            if (template == null)
            {
                template = new OrganizationUserTemplate() { Domain_ID = DomainContext.Current.ID, Name = templateName };
                isNew = true;
            }
            // The caller's list object is assigned as it is, without a copy. The whole previous
            // list is replaced.
            template.IDList = domainUserIDList;

            // The local flag, not any ID on the entity, chooses between Insert and Update.
            if (isNew)
            {
                base.Insert(template);
            }
            else
            {
                base.Update(template);
            }
        }

        public void DeleteByName(string templateName)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(OrganizationUserTemplate));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("Name", templateName));
            base.Session.ExecuteNonQuery(deleteDom);
            // A zero row count after the delete means the named template was not found in the
            // current domain, and an exception is thrown.
            if (this.Session.EGetRowCount() == 0)
            {
                throw new Exception("你要删除的权限树用户模板已不存在");
            }
        }

        public OrganizationUserTemplate LoadByName(string templateName)
        {
            // Looks up by current domain and name together, so names are separate per domain.
            return this.Session.GetSingleDmo<OrganizationUserTemplate>(new Tuple<string, object>("Domain_ID", DomainContext.Current.ID), new Tuple<string, object>("Name", templateName));
        }
    }
}
