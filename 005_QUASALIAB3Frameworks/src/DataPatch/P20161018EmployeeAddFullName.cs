/*
 * Data patch that runs one bulk update over Employee, copying each row's Name into FullName within
 * the transaction's session. The update has no filter, so it also overwrites rows that already
 * have a FullName.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.DataPatch
{
    /// <summary>
    /// 为所有的人员设置全名称
    /// </summary>
    [FendaVan.WebPluginFramework.Install.DataPatch]
    public class P20161018EmployeeAddFullName : FendaVan.WebPluginFramework.Install.IDataPatch
    {
        #region IDataPatch 成员

        public void Execute(TransactionContext context)
        {
            var updateDom = new DQUpdateDom(typeof(Employee));
            updateDom.Columns.Add(new DQUpdateColumn("FullName", DQExpression.Field("Name")));
            context.Session.ExecuteNonQuery(updateDom);
        }

        #endregion
    }
}
