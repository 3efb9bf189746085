// Stand-in for Forks.Utils.Data.SqlUtilTracer: the SQL statements of the current request, with their times.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Forks.Utils.Data {

    public sealed class SqlUtilTraceRec {
        public string Sql { get; set; }
        public int Duration { get; set; }
        public int ConnectionId { get; set; }
    }

    public sealed class SqlUtilTraceRecs : IEnumerable<SqlUtilTraceRec> {

        private readonly List<SqlUtilTraceRec> mRecs = new List<SqlUtilTraceRec>();

        public int Count {
            get { return mRecs.Count; }
        }

        /// <summary>The summed time of the statements, in milliseconds.</summary>
        public int TotalTime {
            get { return mRecs.Sum(r => r.Duration); }
        }

        public IEnumerator<SqlUtilTraceRec> GetEnumerator() {
            return mRecs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public static class SqlUtilTracer {

        [ThreadStatic]
        private static SqlUtilTraceRecs mPerfRec;

        public static bool EnablePerfLog { get; set; }

        public static SqlUtilTraceRecs PerfRec {
            get { return mPerfRec ?? (mPerfRec = new SqlUtilTraceRecs()); }
        }
    }
}
