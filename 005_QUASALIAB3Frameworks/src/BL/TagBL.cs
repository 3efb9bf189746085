/*
 * Attaches and detaches tags on any entity identified by a type ID and an entity ID. AddTag and
 * RemoveTag follow the same sequence: change the Tag_Rel_Dmo link rows, rebuild the entity's
 * Dmo_TagNames summary from the links that remain, then add an EntityInternalLog entry with the
 * current user and client details.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class TagBL : DomainBaseInfoBL<Tag>, ITagBL
    {
        public static ITagBL Instance
        {
            get
            {
                // Each access asks the factory for an instance; nothing is held in a static field.
                return BIFactory.Create<ITagBL>();
            }
        }

        public void AddTag(short dmoTypeID, long dmoID, long tagID)
        {
            Tag_Rel_Dmo rel = new Tag_Rel_Dmo()
            {
                DmoTypeID = dmoTypeID,
                DmoID = dmoID,
                Tag_ID = tagID,
                AddTime = BLContext.Now
            };
            Session.Insert(rel);

            UpdateDmoTagNames(dmoTypeID, dmoID);

            AddEntityInternalLog(dmoTypeID, dmoID, "增加标签");
        }

        private void AddEntityInternalLog(short dmoTypeID, long dmoID , string operate)
        {
            EntityInternalLog log = new EntityInternalLog()
            {
                EntityTypeID = dmoTypeID,
                EntityID = dmoID,
                Operate = operate,
                User_ID = BLContext.User.ID,
                ClientIP = BLContext.ClientIP,
                ClientSoftware = BLContext.ClientSoftware
            };
            Session.AddNew(log);
        }

        private void UpdateDmoTagNames(short dmoTypeID, long dmoID)
        {
            DQueryDom dQueryDom = new DQueryDom(new JoinAlias(typeof(Tag_Rel_Dmo)));
            dQueryDom.Where.Conditions.Add(DQCondition.EQ("DmoTypeID", dmoTypeID));
            dQueryDom.Where.Conditions.Add(DQCondition.EQ("DmoID", dmoID));
            dQueryDom.Columns.Add(DQSelectColumn.Field("Tag_Name"));
            List<string> tagNames = dQueryDom.EExecuteList<string>(Session);

            // Names are joined with single spaces, e.g. tags A and B give "A B"; no ORDER BY is
            // set, so the order follows the query result.
            string names = string.Join(" ", tagNames);
            Dmo_TagNames dmo = new Dmo_TagNames()
            {
                DmoTypeID = dmoTypeID,
                DmoID = dmoID,
                Names = names
            };
            // Written as an add-or-update, so one call works whether or not a summary row already
            // exists.
            Session.AddUpdateOrInsert(dmo);
        }

        public void RemoveTag(short dmoTypeID, long dmoID, long tagID)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(Tag_Rel_Dmo));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("DmoTypeID", dmoTypeID));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("DmoID", dmoID));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("Tag_ID", tagID));
            // Every link row matching the entity and the tag is deleted.
            Session.ExecuteNonQuery(deleteDom);

            // Rebuilt after the delete so the removed tag's name drops out of the summary.
            UpdateDmoTagNames(dmoTypeID, dmoID);
            AddEntityInternalLog(dmoTypeID, dmoID, "删除标签");
        }
    }
}
