// Stand-in for Forks.Utils.Data.SqlMonitor: the statements the ORM is running, the slowest ones, and a log of them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Forks.Utils.Data {

    public sealed class SqlExecutingRec {
        public string Sql { get; set; }
        /// <summary>Milliseconds.</summary>
        public long Elapsed { get; set; }
    }

    /// <summary>Every statement that the ORM stand-in sends to the database passes through <see cref="Track"/>.</summary>
    public static class SqlMonitor {

        const int SlowestKept = 20;

        private static readonly object mLock = new object();
        private static readonly Dictionary<object, KeyValuePair<string, Stopwatch>> mCurrent = new Dictionary<object, KeyValuePair<string, Stopwatch>>();
        /// <summary>The slowest time of each statement text, the slowest <see cref="SlowestKept"/> texts.</summary>
        private static readonly Dictionary<string, long> mSlowest = new Dictionary<string, long>();
        private static int mMaxConCurrent;
        private static string mLogFile;

        /// <summary>The most statements that ran at the same time since the start.</summary>
        public static int MaxConCurrent { get { lock (mLock) return mMaxConCurrent; } }

        /// <summary>The statements running now, with the time they have taken so far.</summary>
        public static IEnumerable<SqlExecutingRec> GetCurrent() {
            lock (mLock) {
                return mCurrent.Values.Select(c => new SqlExecutingRec { Sql = c.Key, Elapsed = c.Value.ElapsedMilliseconds }).ToList();
            }
        }

        /// <summary>The slowest statements, slowest first.</summary>
        public static IEnumerable<SqlExecutingRec> SlowestQueries() {
            lock (mLock) {
                return mSlowest.OrderByDescending(s => s.Value).Select(s => new SqlExecutingRec { Sql = s.Key, Elapsed = s.Value }).ToList();
            }
        }

        /// <summary>From now on each finished statement is appended to the file: its time, milliseconds and text.</summary>
        public static void StartLog2File(string path) {
            lock (mLock) mLogFile = path;
        }

        public static void StopLog2File() {
            lock (mLock) mLogFile = null;
        }

        /// <summary>Runs a statement, counted among the current ones while it runs.</summary>
        internal static T Track<T>(string sql, Func<T> run) {
            var key = new object();
            var watch = Stopwatch.StartNew();
            lock (mLock) {
                mCurrent.Add(key, new KeyValuePair<string, Stopwatch>(sql, watch));
                mMaxConCurrent = Math.Max(mMaxConCurrent, mCurrent.Count);
            }
            try {
                return run();
            } finally {
                lock (mLock) {
                    mCurrent.Remove(key);
                    var elapsed = watch.ElapsedMilliseconds;
                    long slowest;
                    if (!mSlowest.TryGetValue(sql, out slowest) || slowest < elapsed) mSlowest[sql] = elapsed;
                    if (mSlowest.Count > SlowestKept) mSlowest.Remove(mSlowest.OrderBy(s => s.Value).First().Key);
                    if (mLogFile != null) File.AppendAllText(mLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + elapsed + "\t" + sql + Environment.NewLine);
                }
            }
        }
    }
}
