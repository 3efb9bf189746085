namespace FendaVan.WebPluginFramework.Helpers
{
    /// <summary>
    /// Runs SQL through its own session on the given connection string.
    /// </summary>
    public static class SqlHelper
    {
        public static int SExecuteNonQuery(string connectionString, string sql)
        {
            using (var session = Forks.EnterpriseServices.DomainObjects2.Dmo.NewSession(connectionString))
            {
                var result = session.ExecuteSqlNonQuery(sql);
                session.Commit();
                return result;
            }
        }
    }
}
