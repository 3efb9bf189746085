// Stand-in for the Forks database settings factory (Forks.EnterpriseServices.DomainObjects2.Mapping).
namespace Forks.EnterpriseServices.DomainObjects2.Mapping {

    public enum DmoSettingsType {
        Default
    }

    public static class DbFactory {

        /// <summary>The settings of the database named by the connection setting (a SQLite file).</summary>
        public static DmoSettings GetDmoSettings(DmoSettingsType type, string connectionString, object settings) {
            return new DmoSettings(connectionString);
        }
    }
}
