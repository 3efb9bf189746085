// Part of the Forks ORM stand-in: the one translation of the SQL Server constructs that the project's own SQL uses into SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Forks.EnterpriseServices.DomainObjects2 {

    internal static class SqlText {

        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private static readonly Regex mIdentityInsert = new Regex(@"^\s*SET\s+IDENTITY_INSERT\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s+(ON|OFF)\s*;?\s*$", Opt);

        /// <summary>Statement words at which a T-SQL batch without semicolons starts a new statement.</summary>
        private static readonly Regex mStatementStart = new Regex(@"^\s*(delete|insert|update|truncate|drop|create|alter|set\s+(identity_insert|nocount)\b)\b", Opt);

        private static readonly KeyValuePair<Regex, string>[] mRules = {
            Rule(@"\bIF\s+EXISTS\s*\(\s*SELECT\s+\*\s+FROM\s+sys\.objects\s+WHERE\s+object_id\s*=\s*OBJECT_ID\(\s*N?'\[?(\w+)\]?'\s*\)\s+AND\s+type\s+in\s*\(\s*N?'U'\s*\)\s*\)\s*DROP\s+TABLE\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?", "DROP TABLE IF EXISTS [$2]"),
            Rule(@"\bobject_id\s*\(\s*N?'\[?(\w+)\]?'\s*\)", "(SELECT name FROM sqlite_master WHERE name = '$1')"),
            Rule(@"\bsys\.(all_)?objects\b", SysObjects),
            Rule(@"\bsys\.(all_)?columns\b", SysColumns),
            Rule(@"\bsys\.indexes\b", SysIndexes),
            Rule(@"\bsys\.index_columns\b", SysIndexColumns),
            Rule(@"\bcast\s*\(\s*convert\s*\(\s*n?varchar\s*,\s*(.+?)\s*,\s*112\s*\)\s+as\s+(small)?datetime\s*\)", "strftime('%Y-%m-%d 00:00:00', $1)"),
            Rule(@"\bconvert\s*\(\s*n?varchar\s*,\s*(.+?)\s*,\s*112\s*\)", "strftime('%Y%m%d', $1)"),
            Rule(@"^\s*truncate\s+table\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*;?\s*$", "DELETE FROM [$1]; DELETE FROM sqlite_sequence WHERE name = '$1'"),
            Rule(@"^\s*delete\s+(?!from\b)(\[?\w+\]?)\s+from\s+(.+?)\s+where\s+(.+?)\s*;?\s*$", "DELETE FROM $1 WHERE EXISTS (SELECT 1 FROM $2 WHERE $3)"),
            Rule(@"^\s*delete\s+(?!from\b)(\[?\w+\]?)", "DELETE FROM $1"),
            Rule(@"^(\s*select\s+)top\s+(\d+)\s+(.*?)\s*;?\s*$", "$1$3 LIMIT $2"),
            Rule(@"\b(DATEADD|DATEDIFF)\s*\(\s*(year|quarter|month|day|week|hour|minute|second)\s*,", "$1('$2',"),
            Rule(@"\bGETDATE\s*\(\s*\)", "datetime('now', 'localtime')"),
            Rule(@"\bDATALENGTH\s*\(", "LENGTH("),
            Rule(@"@@ROWCOUNT\b", "changes()"),
            Rule(@"@@VERSION\b", "('SQLite ' || sqlite_version())"),
            Rule(@"(?<![\w'])N'", "'"),
            Rule(@"(?<![\w\]])dbo\.", "")
        };

        // SQL Server's catalog views as SQLite's: an object's id is its name; a table's primary key is the index PK_<table>.
        private const string SysObjects = "(SELECT name AS object_id, name, CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' WHEN 'index' THEN 'IX' ELSE type END AS type FROM sqlite_master)";
        private const string SysColumns = "(SELECT m.name AS object_id, c.cid + 1 AS column_id, c.name AS name, NOT c.\"notnull\" AS is_nullable FROM sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type = 'table')";
        private const string SysIndexes = "(SELECT name AS object_id, 1 AS index_id, 'PK_' || name AS name FROM sqlite_master WHERE type = 'table')";
        private const string SysIndexColumns = "(SELECT m.name AS object_id, 1 AS index_id, c.cid + 1 AS column_id FROM sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type = 'table' AND c.pk > 0)";

        private static KeyValuePair<Regex, string> Rule(string pattern, string replacement) {
            return new KeyValuePair<Regex, string>(new Regex(pattern, Opt), replacement);
        }

        /// <summary>
        /// Rewrites SQL Server text into SQLite: truncate table, SET IDENTITY_INSERT (returned as the table and its
        /// state, the statement dropped), DELETE t FROM u WHERE, DELETE t WHERE, SELECT TOP n, N'..', GETDATE(),
        /// DATEADD/DATEDIFF parts, DATALENGTH, @@ROWCOUNT, @@VERSION, OBJECT_ID(N'..'), IF EXISTS .. DROP TABLE, dbo., the catalog
        /// views sys.objects, sys.columns, sys.all_columns, sys.indexes and sys.index_columns (primary keys), convert(varchar, d, 112).
        /// </summary>
        internal static string Translate(string sql, out KeyValuePair<string, bool>? identityInsert) {
            identityInsert = null;
            var match = mIdentityInsert.Match(sql);
            if (match.Success) {
                identityInsert = new KeyValuePair<string, bool>(match.Groups[1].Value, match.Groups[2].Value.ToUpperInvariant() == "ON");
                return "";
            }
            foreach (var rule in mRules) {
                sql = rule.Key.Replace(sql, rule.Value);
            }
            return sql;
        }

        internal static string TranslateSnippet(string sql) {
            KeyValuePair<string, bool>? ignored;
            return Translate(sql, out ignored);
        }

        /// <summary>
        /// The statements of a batch: split at semicolons, and at lines that start a statement outside brackets and
        /// strings (T-SQL needs no semicolons).
        /// </summary>
        internal static List<string> Split(string batch) {
            var result = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            bool inString = false, lineStart = true;
            for (int i = 0; i < batch.Length; i++) {
                char c = batch[i];
                if (!inString && depth == 0 && lineStart && current.ToString().Trim().Length > 0 && mStatementStart.IsMatch(batch.Substring(i, Math.Min(40, batch.Length - i)))
                    && !Regex.IsMatch(current.ToString(), @"\bIF\s+EXISTS\s*\(.*\)\s*$", Opt)) {
                    result.Add(current.ToString());
                    current.Clear();
                }
                if (c == '\'') {
                    inString = !inString;
                } else if (!inString && c == '(') {
                    depth++;
                } else if (!inString && c == ')') {
                    depth--;
                } else if (!inString && depth == 0 && c == ';') {
                    result.Add(current.ToString());
                    current.Clear();
                    lineStart = false;
                    continue;
                }
                current.Append(c);
                lineStart = c == '\n' || (lineStart && char.IsWhiteSpace(c));
            }
            result.Add(current.ToString());
            return result.Where(s => s.Trim().Length > 0).ToList();
        }

        private static bool mRegistered;

        /// <summary>Adds DATEADD and DATEDIFF (SQL Server's, with the date part as text) to SQLite.</summary>
        internal static void RegisterFunctions() {
            lock (mRules) {
                if (!mRegistered) {
                    SqliteFunction.RegisterFunction(typeof(DateAddFunction));
                    SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
                    mRegistered = true;
                }
            }
        }

        internal static DateTime ToDate(object value) {
            return value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        [SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class DateAddFunction : SqliteFunction {
            public override object Invoke(object[] args) {
                if (args[1] is DBNull || args[2] is DBNull) {
                    return DBNull.Value;
                }
                var date = ToDate(args[2]);
                int n = Convert.ToInt32(args[1], CultureInfo.InvariantCulture);
                switch (args[0].ToString().ToLowerInvariant()) {
                    case "year": date = date.AddYears(n); break;
                    case "quarter": date = date.AddMonths(3 * n); break;
                    case "month": date = date.AddMonths(n); break;
                    case "week": date = date.AddDays(7 * n); break;
                    case "hour": date = date.AddHours(n); break;
                    case "minute": date = date.AddMinutes(n); break;
                    case "second": date = date.AddSeconds(n); break;
                    default: date = date.AddDays(n); break;
                }
                return DbValue.ToDb(date);
            }
        }

        [SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
        private sealed class DateDiffFunction : SqliteFunction {
            public override object Invoke(object[] args) {
                if (args[1] is DBNull || args[2] is DBNull) {
                    return DBNull.Value;
                }
                DateTime a = ToDate(args[1]), b = ToDate(args[2]);
                switch (args[0].ToString().ToLowerInvariant()) {
                    case "year": return (long)(b.Year - a.Year);
                    case "quarter": return (long)((b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3);
                    case "month": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                    case "week": return (long)((b.Date - a.Date).Days / 7);
                    case "hour": return (long)(b - a).TotalHours;
                    case "minute": return (long)(b - a).TotalMinutes;
                    case "second": return (long)(b - a).TotalSeconds;
                    default: return (long)(b.Date - a.Date).Days;
                }
            }
        }
    }
}
