// Stand-in for Forks.Utils.Data.SqlMonitor: the statements the ORM is running, the slowest ones, and a log of them.
using System;
using System.Collections.Generic;

namespace Forks.Utils.Data {

    public sealed class SqlExecutingRec {
        public string Sql { get; set; }
        /// <summary>Milliseconds.</summary>
        public long Elapsed { get; set; }
    }

    public static class SqlMonitor {

        const string Issue = "SqlMonitor comes with the ORM stand-in";

        public static int MaxConCurrent { get { throw new NotImplementedException(Issue); } }
        public static IEnumerable<SqlExecutingRec> GetCurrent() { throw new NotImplementedException(Issue); }
        public static IEnumerable<SqlExecutingRec> SlowestQueries() { throw new NotImplementedException(Issue); }
        public static void StartLog2File(string path) { throw new NotImplementedException(Issue); }
        public static void StopLog2File() { throw new NotImplementedException(Issue); }
    }
}
