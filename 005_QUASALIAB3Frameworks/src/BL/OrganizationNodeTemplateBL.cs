/*
 * Keeps, for each domain, named templates that hold a list of organization IDs; a template is
 * found by the pair of current domain ID and name. SaveByName calls LoadByName first and then
 * either inserts a new template for the current domain or updates the one it found, replacing its
 * whole ID list. DeleteByName deletes by the same two keys and throws when no row was removed.
 * Every method reads DomainContext.Current.ID at call time, so a call only sees templates of the
 * domain that is current then.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.Utils;
using System.Linq;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class OrganizationNodeTemplateBL : DomainBaseInfoBL<OrganizationNodeTemplate>, IOrganizationNodeTemplateBL
    {
        public void SaveByName(string templateName, IList<long> organizationIDList)
        {
            // A null result means no template of this name exists in the current domain, and that
            // is the only thing that picks the insert path below.
            OrganizationNodeTemplate entity = LoadByName(templateName);
            var isNew = false;
            if (entity == null)
            {
                entity = new OrganizationNodeTemplate() { Domain_ID = DomainContext.Current.ID, Name = templateName };
                isNew = true;
            }
            // ToList builds a new list, so the stored list is not the caller's object. The old
            // list is replaced, not merged, and an empty input saves an empty template rather than
            // deleting it.
            entity.IDList = organizationIDList.ToList();

            if (isNew)
            {
                base.Insert(entity);
            }
            else
            {
                base.Update(entity);
            }
        }

        public void DeleteByName(string templateName)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(OrganizationNodeTemplate));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("Name", templateName));
            base.Session.ExecuteNonQuery(deleteDom);
            // The row count read right after the delete is taken as the number of matches. Zero
            // means the name did not exist in the current domain and is reported as an error, not
            // ignored.
            if (this.Session.EGetRowCount() == 0)
            {
                throw new Exception("你要删除的权限树模板已不存在");
            }
        }

        public OrganizationNodeTemplate LoadByName(string templateName)
        {
            // Both conditions must hold, so a template with the same name in another domain is
            // never returned. A null return is what SaveByName treats as a new template.
            return this.Session.GetSingleDmo<OrganizationNodeTemplate>(new Tuple<string, object>("Domain_ID", DomainContext.Current.ID), new Tuple<string, object>("Name", templateName));
        }
    }
}
