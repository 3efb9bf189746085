/*
 * Seeds the workflow detail table with two fixed rows, ID 0 named start and ID -1 named end, both
 * under workflow -1.
 */
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.DataPatch
{
    /// <summary>
    /// 数据初始化，初始化B3Frameworks_DepartmentWorkFlow_Detail表,目前只初始化开始和结束表。
    /// </summary>
    [DataPatch]
    public class InitDepartmentWorkFlowDetail :IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            // Deleting IDs 0 and -1 first lets the script run again without duplicate keys.
            // IDENTITY_INSERT must be on to write explicit IDs and is switched off again
            // afterwards.
            string execute = @"
 delete B3Frameworks_DepartmentWorkFlow_Detail where id in (0,-1)
 set IDENTITY_INSERT B3Frameworks_DepartmentWorkFlow_Detail ON
 insert into B3Frameworks_DepartmentWorkFlow_Detail(ID,Name,DepartmentWorkFlow_ID)
    values(0,N'初始',-1)
    
  insert into B3Frameworks_DepartmentWorkFlow_Detail(ID,Name,DepartmentWorkFlow_ID)
    values(-1,N'结束',-1)   
  set IDENTITY_INSERT B3Frameworks_DepartmentWorkFlow_Detail OFF      
      ";
            context.Session.ExecuteSqlNonQuery(execute);
        }
    }
}
