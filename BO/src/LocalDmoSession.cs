/*
 * Opens sessions on the station's local database from the connection string in the client config,
 * and checks that this database answers a trivial query.
 */
using BO.Utils;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO
{
    /// <summary>Sessions on the station's local (offline) database named by the client config.</summary>
    public static class LocalDmoSession
    {
        public static IDmoSessionWithTransaction New()
        {
            // Each call opens a new session, and the caller must dispose it.
            return Dmo.NewSession(ButcherAppContext.Context.UrlConfig.OfflineSqlConnection);
        }

        public static bool ConnectionTest()
        {
            try
            {
                using (var session = New())
                {
                    session.ExecuteSqlScalar("select 1");
                }
                return true;
            }
            catch
            {
                // Any exception, whether from opening the connection or from the query, becomes
                // false.
                return false;
            }
        }
    }
}
