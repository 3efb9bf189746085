// Stand-in for Forks.Utils.Data.SqlConnectionString, a SQL Server connection string built from its parts.
namespace Forks.Utils.Data {

    public class SqlConnectionString {

        private readonly string mServer, mDatabase;

        public SqlConnectionString(string server, string database) {
            mServer = server;
            mDatabase = database;
        }

        public bool IntegratedSecurity { get; set; }

        public override string ToString() {
            return "Data Source=" + mServer + ";Initial Catalog=" + mDatabase + (IntegratedSecurity ? ";Integrated Security=True" : "");
        }
    }
}
