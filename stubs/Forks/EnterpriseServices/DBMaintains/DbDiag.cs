// Stand-in for Forks.EnterpriseServices.DBMaintains.DbDiag: the health of a database server, rated per resource.
using System;

namespace Forks.EnterpriseServices.DBMaintains {

    public class DbDiag {

        public enum Score { Green, Yellow, Red }

        public sealed class Result {
            public Score Overall { get; set; }
            public Score Cpu { get; set; }
            public Score Memory { get; set; }
            public Score Io { get; set; }
            public Score Network { get; set; }
        }

        public DbDiag(string connectionString) { }

        /// <summary>Reads the server's load figures (SQL Server's own views); SQLite has none.</summary>
        public Result Diag() {
            throw new NotImplementedException("DbDiag reads SQL Server's load views, which SQLite lacks");
        }
    }
}
