/*
 * Data patch that issues one unfiltered update over DepartmentWorkFlow_Detail, setting each row's
 * Sort to its own ID, so detail rows sort in ID order. For example, a row with ID 42 gets Sort 42.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.DataPatch
{
    /// <summary>
    /// 将车间流水线明细的Sort值填写为ID
    /// </summary>
    [FendaVan.WebPluginFramework.Install.DataPatch]
    public class P20170323DepartmentWorkFlowDetailFillSort : FendaVan.WebPluginFramework.Install.IDataPatch
    {
        #region IDataPatch 成员

        public void Execute(TransactionContext context)
        {
            //将车间流水线明细的Sort值填写为ID
            var updateSortToIDDom = new DQUpdateDom(typeof(DepartmentWorkFlow_Detail));
            updateSortToIDDom.Columns.Add(new DQUpdateColumn("Sort", DQExpression.Field("ID")));
            context.Session.ExecuteNonQuery(updateSortToIDDom);
        }

        #endregion
    }
}
