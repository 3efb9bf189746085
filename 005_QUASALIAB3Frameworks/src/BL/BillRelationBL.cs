/*
 * Maintains links from one source bill to target bills of a given type, stored as BillRelation
 * rows. CreateRelations first reads the targets already linked to the source for that target type
 * and refuses the whole batch if any requested ID is among them; otherwise it adds one row per ID,
 * all stamped with the same business time. DeleteRelation removes a link only when both its ID and
 * its source match.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class BillRelationBL : BusinessClass , IBillRelationBL
    {
        /// <summary>
        /// With an empty ID list the lookup still runs but nothing is added.
        /// </summary>
        public void CreateRelations(EntityKey relatedSource , short secondBillTypeID , List<long> secondBillIDList)
        {
            //查询已经存在的关联信息
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(BillRelation)));
            query.Where.Conditions.Add(DQCondition.EQ("SourceBillTypeID", relatedSource.DmoTypeID));
            query.Where.Conditions.Add(DQCondition.EQ("SourceBillID", relatedSource.No));
            query.Where.Conditions.Add(DQCondition.EQ("TargetBillTypeID", secondBillTypeID));
            query.Columns.Add(DQSelectColumn.Field("TargetBillID"));
            List<long> oldList = query.EExecuteList<long>(Session);
            //找到那些插入的不合法的
            List<long> badInsertList = secondBillIDList.Where(item => oldList.Contains(item)).ToList();
            // Listing every clashing ID, e.g. "3,7" when 3 and 7 are already linked, lets the
            // caller see all conflicts at once, and no row of the batch is added.
            if (badInsertList.Count > 0)
            {
                throw new Exception(string.Format("单据NO.{0}已经被关联，不能重复关联" , string.Join(",", badInsertList)));
            }

            //执行插入
            foreach (var item in secondBillIDList)
            {
                BillRelation relation = new BillRelation()
                {
                    SourceBillTypeID = relatedSource.DmoTypeID,
                    SourceBillID = relatedSource.No,
                    TargetBillTypeID = secondBillTypeID,
                    TargetBillID = item,
                    Time = BLContext.Now,
                };
                Session.AddNew(relation);
            }
        }

        public void DeleteRelation(long relationID, short sourceBillTypeID, long sourceBillID)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(BillRelation));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("ID", relationID));
            // The source conditions mean a relation ID belonging to another source bill is left
            // untouched.
            deleteDom.Where.Conditions.Add(DQCondition.EQ("SourceBillTypeID", sourceBillTypeID));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("SourceBillID", sourceBillID));
            Session.ExecuteNonQuery(deleteDom);
        }
    }

}
