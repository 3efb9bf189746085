/*
 * Validates a workflow definition before it is saved and keeps its first-detail reference in step
 * with the detail list. beforeSave checks that detail names, bill types and edit-solution pairs
 * are unique, and that every edit solution points at a defined detail name and bill type, then
 * numbers the details by position. After the base insert or update, UpdateFirstDetailID writes the
 * first detail's ID back and updates the workflow a second time.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System;
using System.Linq;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 流程控制
    /// </summary>
    public class DepartmentWorkFlowBL : DepartmentWorkFlowBillBL<DepartmentWorkFlow>, IDepartmentWorkFlowBL
    {
        protected override void beforeSave(DepartmentWorkFlow dmo)
        {
            base.beforeSave(dmo);

            if (dmo.Details.GroupBy(item => item.Name).Any(g => g.Count() > 1))
            {
                throw new Exception("流程名称定义重复");
            }

            if (dmo.BillTypes.GroupBy(item => item.BillType).Any(g => g.Count() > 1))
            {
                throw new Exception("单据类型选择重复");
            }

            // Each edit solution must reference a detail name and a bill type that exist on this
            // same workflow.
            foreach(var solution in dmo.EditSolutions)
            {
                if(!dmo.Details.Any( item => item.Name == solution.DetailName) || !dmo.BillTypes.Any(item => item.BillType == solution.BillType))
                {
                    throw new Exception("部分编辑方案中存在未定义的流程名称或单据类型");
                }
            }

            // Duplicates are judged on the (DetailName, BillType) pair, so one name may appear
            // with different bill types.
            if (dmo.EditSolutions.GroupBy(item => new Tuple<string, short>(item.DetailName, item.BillType)).Any(g => g.Count() > 1))
            {
                throw new Exception("部分编辑方案中定义的流程名称与单据类型重复");
            }
            // Sort follows list order, e.g. three details get 0, 1 and 2.
            for (int i = 0; i < dmo.Details.Count; i++)
            {
                dmo.Details[i].Sort = i;
            }
        }

        protected override void doInsert(DepartmentWorkFlow dmo)
        {
            base.doInsert(dmo);
            UpdateFirstDetailID(dmo);
        }
        /// <summary>
        /// Session.Go() runs before Details[0].ID is read; with no details the reference is cleared
        /// to null.
        /// </summary>
        void UpdateFirstDetailID(DepartmentWorkFlow dmo)
        {
            this.Session.Go();
            if (dmo.Details.Count > 0) dmo.FirstDetail_ID = dmo.Details[0].ID;
            else dmo.FirstDetail_ID = null;
            this.Session.Update(dmo);
        }

        protected override void doUpdate(DepartmentWorkFlow dmo)
        {
            base.doUpdate(dmo);
            UpdateFirstDetailID(dmo);
        }
    }
}
