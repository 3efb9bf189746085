/*
 * Business interface implemented by BillRelationBL. It links one source entity, given as an
 * EntityKey, to a list of bills that all share one second bill type, and it removes single links.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(BillRelationBL))]
    public interface IBillRelationBL
    {
        /// <summary>
        /// 建立相关单据
        /// </summary>
        [Log(Disabled=true)]
        void CreateRelations(EntityKey relatedSource, short secondBillTypeID, List<long> secondBillIDList);

        /// <summary>
        /// 删除相关单据的关系
        /// </summary>
        /// <param name="relationID">相关单据的ID</param>
        /// <param name="sourceBillTypeID">源DMOTypeid</param>
        /// <param name="sourceBillID">源DMOID</param>
        void DeleteRelation(long relationID,short sourceBillTypeID, long sourceBillID);
    }
}
