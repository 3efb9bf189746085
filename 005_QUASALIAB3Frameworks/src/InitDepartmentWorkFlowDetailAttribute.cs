/*
 * Database-init attribute that reuses the seeding patch, so the start and end workflow detail rows
 * come from a single script.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.DataPatch;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 用于向数据库初始化数据的，初始化B3Frameworks_DepartmentWorkFlow_Detail这个数据表
    /// </summary>
    class InitDepartmentWorkFlowDetailAttribute : WpfUnitDbInitAttribute
    {
        public override void Init(TransactionContext sessionContext)
        {
            // Running it more than once is harmless, because the script deletes IDs 0 and -1
            // before inserting them.
            var w = new InitDepartmentWorkFlowDetail();
            w.Execute(sessionContext);
        }
    }
}
