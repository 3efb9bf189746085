// Part of the Forks ORM stand-in: creates each class's SQLite table (and indexes) from its mapping attributes on first use.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Forks.EnterpriseServices.DataDictionary;

namespace Forks.EnterpriseServices.DomainObjects2 {

    internal static class Schema {

        /// <summary>Database and class pairs whose table is known to exist (committed).</summary>
        private static readonly ConcurrentDictionary<string, bool> mDone = new ConcurrentDictionary<string, bool>();

        internal static void Commit(IEnumerable<string> keys) {
            foreach (var key in keys) {
                mDone[key] = true;
            }
        }

        internal static void Forget(string database) {
            foreach (var key in mDone.Keys.Where(k => k.StartsWith(database + "|")).ToList()) {
                bool ignored;
                mDone.TryRemove(key, out ignored);
            }
        }

        /// <summary>Creates the table of the class, or adds its missing columns, in the session; what it did ("T", "T(+C, ...)") or null.</summary>
        internal static string Ensure(DmoSession session, Type type) {
            var info = DmoInfo.Get(type);
            var key = session.Database + "|" + type.AssemblyQualifiedName;
            if (info.IsView || mDone.ContainsKey(key) || session.SchemaDone.Contains(key)) {
                return null;
            }
            var existing = Columns(session, info.MappedDBObject);
            string done = null;
            if (existing.Count == 0) {
                Create(session, info);
                done = info.MappedDBObject;
            } else {
                var added = info.Columns.Where(f => !existing.Contains(f.Name)).ToList();
                foreach (var field in added) {
                    session.Execute("ALTER TABLE [" + info.MappedDBObject + "] ADD COLUMN " + ColumnSql(field, false, false, true), null);
                }
                done = added.Count == 0 ? null : info.MappedDBObject + "(" + string.Join(", ", added.Select(f => "+" + f.Name)) + ")";
            }
            // Made in a transaction, the table counts once that commits.
            if (session.InTransaction) {
                session.SchemaDone.Add(key);
            } else {
                mDone[key] = true;
            }
            return done;
        }

        /// <summary>Creates the table that raw SQL names, from the classes mapped to it; false when none is.</summary>
        internal static bool EnsureTable(DmoSession session, string table) {
            var types = DmoTypes.All().Where(t => Mapped(t, table)).ToList();
            foreach (var type in types) {
                Ensure(session, type);
            }
            return types.Count > 0;
        }

        private static bool Mapped(Type type, string table) {
            try {
                return string.Equals(DmoInfo.Get(type).MappedDBObject, table, StringComparison.OrdinalIgnoreCase);
            } catch (Exception) {
                return false;
            }
        }

        private static HashSet<string> Columns(DmoSession session, string table) {
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = session.Query("PRAGMA table_info([" + table + "])", null)) {
                while (reader.Read()) {
                    result.Add(reader.GetString(1));
                }
            }
            return result;
        }

        /// <summary>One table for all classes mapped to it: the keyed class's columns first, then the others'.</summary>
        private static void Create(DmoSession session, DmoInfo info) {
            var infos = new[] { info }.Concat(DmoTypes.All().Where(t => t != info.Type && Mapped(t, info.MappedDBObject)).Select(DmoInfo.Get))
                .OrderByDescending(i => i.KeyFields.Count > 0).ToList();
            var keyed = infos[0];
            var columns = new List<string>();
            var fields = new List<DmoFieldInfo>();
            foreach (var field in infos.SelectMany(i => i.Columns)) {
                if (fields.Any(f => string.Equals(f.Name, field.Name, StringComparison.OrdinalIgnoreCase))) {
                    continue;
                }
                fields.Add(field);
                bool key = keyed.KeyFields.Any(k => k.Name == field.Name);
                columns.Add(ColumnSql(field, key && keyed.IdentityField != null, key, false));
            }
            if (keyed.KeyFields.Count > 0 && keyed.IdentityField == null) {
                columns.Add("PRIMARY KEY (" + string.Join(", ", keyed.KeyFields.Select(k => "[" + k.Name + "]")) + ")");
            }
            var table = info.MappedDBObject;
            session.Execute("CREATE TABLE IF NOT EXISTS [" + table + "] (" + string.Join(", ", columns) + ")", null);
            foreach (var field in fields.Where(f => f.Column.Unique || f.Column.Index != IndexType.None)) {
                bool unique = field.Column.Unique || field.Column.Index == IndexType.Unique || field.Column.Index == IndexType.PrimaryKey;
                session.Execute("CREATE " + (unique ? "UNIQUE " : "") + "INDEX IF NOT EXISTS [IX_" + table + "_" + field.Name + "] ON [" + table + "] ([" + field.Name + "])", null);
            }
            var indexTypes = infos.SelectMany(i => (DBIndexTypeAttribute[])i.Type.GetCustomAttributes(typeof(DBIndexTypeAttribute), true)).ToList();
            foreach (var index in infos.SelectMany(i => (DBIndexAttribute[])i.Type.GetCustomAttributes(typeof(DBIndexAttribute), true)).GroupBy(i => i.Name)) {
                var kind = indexTypes.Where(t => t.Name == index.Key).Select(t => t.IndexType).FirstOrDefault();
                bool unique = kind == IndexType.Unique || kind == IndexType.PrimaryKey;
                var cols = index.GroupBy(i => i.Column).Select(g => g.First()).OrderBy(i => i.SortOrder).Select(i => "[" + i.Column + "]");
                session.Execute("CREATE " + (unique ? "UNIQUE " : "") + "INDEX IF NOT EXISTS [" + index.Key + "] ON [" + table + "] (" + string.Join(", ", cols) + ")", null);
            }
        }

        private static string ColumnSql(DmoFieldInfo field, bool identity, bool key, bool adding) {
            if (identity) {
                return "[" + field.Name + "] INTEGER PRIMARY KEY AUTOINCREMENT";
            }
            var column = field.Column;
            var type = Nullable.GetUnderlyingType(field.Type) ?? field.Type;
            bool notNull = key || (column.AllowNullSet.HasValue ? !column.AllowNullSet.Value : field.Type.IsValueType && Nullable.GetUnderlyingType(field.Type) == null);
            var sql = "[" + field.Name + "] " + TypeSql(type, column);
            // A row version is the database's to fill (SQL Server's rowversion): a row inserted without it starts at 0.
            var defaultValue = column.DefaultValue ?? (field.Property.IsDefined(typeof(RowVersionAttribute), true) ? (object)0 : null);
            // A column added to an existing table may not be NOT NULL without a default.
            if (notNull && (!adding || defaultValue != null)) {
                sql += " NOT NULL";
            }
            if (defaultValue != null) {
                sql += " DEFAULT " + Literal(defaultValue);
            }
            return sql;
        }

        private static string TypeSql(Type type, DbColumnAttribute column) {
            var length = column.Length > 0 ? "(" + column.Length + ")" : "";
            switch (column.DbTypeSet) {
                case SqlDbType.VarChar: case SqlDbType.Char: return "VARCHAR" + length;
                case SqlDbType.NVarChar: case SqlDbType.NChar: return "NVARCHAR" + length;
                case SqlDbType.NText: return "NTEXT";
                case SqlDbType.Text: return "TEXT";
                case SqlDbType.Image: case SqlDbType.Binary: case SqlDbType.VarBinary: return "BLOB";
                case SqlDbType.DateTime: case SqlDbType.SmallDateTime: case SqlDbType.Date: case SqlDbType.DateTime2: return "DATETIME";
                case SqlDbType.UniqueIdentifier: return "UNIQUEIDENTIFIER";
            }
            if (type == typeof(string)) return "NVARCHAR" + length;
            if (type == typeof(long) || type == typeof(ulong) || type == typeof(uint) || type == typeof(TimeSpan)) return "BIGINT";
            if (type == typeof(int) || type.IsEnum || type == typeof(ushort)) return "INT";
            if (type == typeof(short) || DbValue.IsNamedValue(type)) return "SMALLINT";
            if (type == typeof(byte) || type == typeof(sbyte)) return "TINYINT";
            if (type == typeof(bool)) return "BIT";
            if (type == typeof(decimal) || DbValue.IsMoney(type)) return "DECIMAL";
            if (type == typeof(double)) return "FLOAT";
            if (type == typeof(float)) return "REAL";
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return "DATETIME";
            if (type == typeof(Guid)) return "UNIQUEIDENTIFIER";
            return "BLOB";
        }

        private static string Literal(object value) {
            var db = DbValue.ToDb(value);
            if (db is string) {
                return "'" + ((string)db).Replace("'", "''") + "'";
            }
            if (db is bool) {
                return (bool)db ? "1" : "0";
            }
            return Convert.ToString(db, CultureInfo.InvariantCulture);
        }
    }
}
