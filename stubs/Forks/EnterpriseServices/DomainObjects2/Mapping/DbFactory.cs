// Stand-in for the Forks database settings factory (Forks.EnterpriseServices.DomainObjects2.Mapping).
namespace Forks.EnterpriseServices.DomainObjects2.Mapping {

    public enum DmoSettingsType {
        Default
    }

    public static class DbFactory {

        /// <summary>
        /// The settings of the database named by the connection setting (a SQLite file); |DataDirectory| in it is the
        /// application's data folder (App_Data of a web application).
        /// </summary>
        public static DmoSettings GetDmoSettings(DmoSettingsType type, string connectionString, object settings) {
            var data = (string)System.AppDomain.CurrentDomain.GetData("DataDirectory")
                       ?? System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            return new DmoSettings(connectionString == null ? null : connectionString.Replace("|DataDirectory|", data));
        }
    }
}
