// Part of the Forks ORM stand-in: the one translation of the SQL Server constructs that the project's own SQL uses into SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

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
            return DateFunctions(sql);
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

        private static readonly Regex mDateFunction = new Regex(@"\b(DATEADD|DATEDIFF)\s*\(\s*'(\w+)'\s*,", Opt);

        /// <summary>
        /// SQL Server's DATEADD(part, n, d) and DATEDIFF(part, a, b), their part quoted by <see cref="Translate"/>, written
        /// with SQLite's own date functions (the innermost first): DATEADD moves the date by n parts; DATEDIFF counts the
        /// years, quarters or months between the calendar fields, the days and weeks between the dates, the hours,
        /// minutes and seconds in the time between. (No SqliteFunction: Mono cannot marshal its callbacks again after
        /// the application's domain restarts.)
        /// </summary>
        internal static string DateFunctions(string sql) {
            for (var matches = mDateFunction.Matches(sql); matches.Count > 0; matches = mDateFunction.Matches(sql)) {
                var match = matches[matches.Count - 1];
                var args = new List<string>();
                int depth = 0, from = match.Index + match.Length, i = from;
                for (bool inString = false; depth >= 0; i++) {
                    // A part of a statement (a query's literal) leaves its call for the whole statement.
                    if (i == sql.Length) return sql;
                    char c = sql[i];
                    if (c == '\'') inString = !inString;
                    else if (!inString && c == '(') depth++;
                    else if (!inString && c == ')') depth--;
                    if (!inString && (depth < 0 || depth == 0 && c == ',')) {
                        args.Add("(" + sql.Substring(from, i - from) + ")");
                        from = i + 1;
                    }
                }
                var part = match.Groups[2].Value.ToLowerInvariant();
                string a = args[0], b = args[1];
                string rewritten;
                if (match.Groups[1].Value.ToUpperInvariant() == "DATEADD") {
                    var step = part == "quarter" ? "3 * " + a + " || ' months'" : part == "week" ? "7 * " + a + " || ' days'" : a + " || ' " + part + "s'";
                    rewritten = "strftime('%Y-%m-%d %H:%M:%f', " + b + ", " + step + ")";
                } else {
                    Func<string, string, string> field = (format, date) => "CAST(strftime('" + format + "', " + date + ") AS INTEGER)";
                    string years = "(" + field("%Y", b) + " - " + field("%Y", a) + ")";
                    string days = "CAST(julianday(date(" + b + ")) - julianday(date(" + a + ")) AS INTEGER)";
                    string seconds = "CAST(ROUND((julianday(" + b + ") - julianday(" + a + ")) * 86400) AS INTEGER)";
                    switch (part) {
                        case "year": rewritten = years; break;
                        case "quarter": rewritten = "(" + years + " * 4 + (" + field("%m", b) + " - 1) / 3 - (" + field("%m", a) + " - 1) / 3)"; break;
                        case "month": rewritten = "(" + years + " * 12 + " + field("%m", b) + " - " + field("%m", a) + ")"; break;
                        case "week": rewritten = "(" + days + " / 7)"; break;
                        case "hour": rewritten = "(" + seconds + " / 3600)"; break;
                        case "minute": rewritten = "(" + seconds + " / 60)"; break;
                        case "second": rewritten = seconds; break;
                        default: rewritten = days; break;
                    }
                }
                sql = sql.Substring(0, match.Index) + rewritten + sql.Substring(i);
            }
            return sql;
        }
    }
}
