/*
 * Serves two RPC lookups over the local EmpInfoTable copy, which SyncInfoFromServer refills from
 * the server. One maps an employee code to a user name through a join with Employee. The other
 * fetches a whole EmpInfoTable row by user name, and each query reads at most one row.
 */
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.Rpcs
{
    [Rpc()]
    public static class UserInfoRpc
    {
        [Rpc(RpcFlags.DontLogError)]
        public static string GetUserName(string code)
        {
            var empInfoTable = new JoinAlias(typeof(EmpInfoTable));
            var employee = new JoinAlias(typeof(B3Frameworks.BO.Employee));

            var query = new DQueryDom(empInfoTable);
            // Inner join on EmpInfoTable.Employee_ID = Employee.ID, so an employee code with no
            // matching EmpInfoTable row produces no result row.
            query.From.AddJoin(Forks.EnterpriseServices.SqlDoms.JoinType.InnerJoin, new DQDmoSource(employee),
                DQCondition.EQ(empInfoTable, "Employee_ID", employee, "ID"));
            query.Columns.Add(DQSelectColumn.Field("User_Name", empInfoTable));
            query.Where.Conditions.Add(DQCondition.EQ(employee, "Code", code));
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            return query.EExecuteScalar<string>();
        }

        [Rpc]
        public static EmpInfoTable GetUserEmpInfo(string name)
        {
            var query = new DmoQuery(typeof(EmpInfoTable));
            query.Where.Conditions.Add(DQCondition.EQ("User_Name", name));
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            return query.EExecuteScalar<EmpInfoTable>();
        }
    }
}
