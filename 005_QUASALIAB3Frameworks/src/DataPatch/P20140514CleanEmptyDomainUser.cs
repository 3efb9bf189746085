/*
 * Deletes every DomainUser row whose User_ID equals 0, built as a typed delete query instead of
 * raw SQL.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.DataPatch
{
    [DataPatch]
    public class P20140514CleanEmptyDomainUser : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            DQDeleteDom deleting = new DQDeleteDom(typeof(DomainUser));
            // This is the only condition, so matching rows in every domain are removed.
            deleting.Where.Conditions.Add(DQCondition.EQ(
                "User_ID", DQExpression.ConstValue(0)));
            context.Session.ExecuteNonQuery(deleting);
        }
    }
}
