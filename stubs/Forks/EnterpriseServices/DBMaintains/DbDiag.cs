// Stand-in for Forks.EnterpriseServices.DBMaintains.DbDiag: the health of a database, rated per resource.
// SQL Server's load views do not exist in SQLite; the ratings come from what SQLite reports of its file.
using System;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.Mapping;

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

        private readonly string mConnectionString;

        public DbDiag(string connectionString) {
            mConnectionString = connectionString;
        }

        /// <summary>
        /// Io: red when SQLite's quick check of the file finds a fault, yellow when more than a quarter of its pages are
        /// free (the file wants a VACUUM); Memory: yellow when the file outgrows the page cache. SQLite runs inside this
        /// process and reads a local file, so no server's CPU or network is loaded: both green. Overall: the worst.
        /// </summary>
        public Result Diag() {
            var settings = DbFactory.GetDmoSettings(DmoSettingsType.Default, mConnectionString, null);
            using (var session = (DmoSession)Dmo.NewSession(settings.ConnectionString)) {
                Func<string, long> pragma = name => Convert.ToInt64(session.Scalar("PRAGMA " + name));
                long pages = pragma("page_count"), free = pragma("freelist_count"), cache = pragma("cache_size");
                // A negative cache size is in KiB, a positive one in pages.
                long cachePages = cache < 0 ? -cache * 1024 / pragma("page_size") : cache;
                var result = new Result {
                    Io = !"ok".Equals(session.Scalar("PRAGMA quick_check")) ? Score.Red : free * 4 > pages ? Score.Yellow : Score.Green,
                    Memory = pages > cachePages ? Score.Yellow : Score.Green,
                    Cpu = Score.Green,
                    Network = Score.Green
                };
                result.Overall = new[] { result.Cpu, result.Memory, result.Io, result.Network }.Max();
                return result;
            }
        }
    }
}
