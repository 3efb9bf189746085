/*
 * Runs existence checks on stored domain objects of a given type by building a query with ID or
 * field conditions and returning the query's existence result.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3ClientService.BO;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3ClientService
{
    public static class ClientServiceUtils
    {
        /// <summary>
        /// True only when the row with this ID still has the given RowVersion; a missing row and a
        /// changed version both give false.
        /// </summary>
        public static bool RowVersionSame<T>(int rowVersion, long id) where T : IWithRowVersion
        {
            var dom = new DQueryDom(new JoinAlias(typeof(T)));
            dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ("ID", id),DQCondition.EQ("RowVersion", rowVersion)));
            return dom.EExists();
        }

        public static bool Exist<T>(long id) where T : SyncBase
        {
            return Exist<T>("ID", id);
        }

        /// <summary>
        /// Rows flagged DeleteState true count as absent, so a soft-deleted match gives false.
        /// </summary>
        public static bool Exist<T>(string field, object value) where T : SyncBase
        {
            var dom = new DQueryDom(new JoinAlias(typeof(T)));
            dom.Where.Conditions.Add(DQCondition.And(DQCondition.EQ(field, value), DQCondition.EQ("DeleteState", false)));
            return dom.EExists();
        }
    }
}
