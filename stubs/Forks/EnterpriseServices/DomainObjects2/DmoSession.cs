// Part of the Forks ORM stand-in: a session on one SQLite file (Mono.Data.Sqlite), with its transaction and queued writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Mono.Data.Sqlite;

namespace Forks.EnterpriseServices.DomainObjects2 {

    internal sealed class DmoSession : IDmoSessionWithTransaction {

        private readonly SqliteConnection mConnection;
        private readonly List<Action> mQueue = new List<Action>();
        private readonly HashSet<string> mIdentityInsert = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool mInTransaction;
        private bool mFlushing;

        /// <summary>The session of this thread that holds the write transaction of each database.</summary>
        [ThreadStatic]
        private static Dictionary<string, DmoSession> tWriters;

        /// <summary>The writing session whose transaction this one's writes ride in, as a savepoint.</summary>
        private DmoSession mHost;

        private SqliteConnection Connection {
            get { return mHost != null ? mHost.mConnection : mConnection; }
        }

        internal DmoSession(string connectionString) {
            if (string.IsNullOrEmpty(connectionString)) {
                throw new ArgumentException("no database connection string");
            }
            var builder = new SqliteConnectionStringBuilder(connectionString.Contains("=") ? connectionString : "Data Source=" + connectionString);
            Database = Path.GetFullPath(builder.DataSource);
            builder.DataSource = Database;
            // The provider sets the journal mode at each open (to Delete unless told): leaving WAL would wait for other sessions.
            // The session keeps its own transaction: enlisted in an ambient System.Transactions one (as a WCF call under Mono
            // leaves on its thread), the connection would open a transaction of its own and BEGIN would fail.
            mConnection = new SqliteConnection(builder.ConnectionString + ";Journal Mode=Wal;Enlist=N");
            mConnection.Open();
            Execute("PRAGMA busy_timeout = 30000", null);
            SchemaDone = new HashSet<string>();
        }

        internal string Database { get; private set; }

        /// <summary>Tables made or checked in this session's transaction.</summary>
        internal HashSet<string> SchemaDone { get; private set; }

        internal bool InTransaction {
            get { return mInTransaction; }
        }

        /// <summary>
        /// Opens the transaction at the first write, holding the write lock from then on; reads before it see
        /// what is committed (as read committed does). SQLite has one writer: a session that writes while another
        /// session of its thread holds the database's write lock (a log written beside a BL call) writes in that
        /// session's transaction, as a savepoint, instead of waiting for it.
        /// </summary>
        private void Begin() {
            if (!mInTransaction) {
                var writers = tWriters ?? (tWriters = new Dictionary<string, DmoSession>());
                if (writers.TryGetValue(Database, out mHost)) {
                    Run("SAVEPOINT " + SavePoint, null, c => c.ExecuteNonQuery());
                } else {
                    Run("BEGIN IMMEDIATE", null, c => c.ExecuteNonQuery());
                    writers[Database] = this;
                }
                mInTransaction = true;
            }
        }

        private string SavePoint {
            get { return "s" + (uint)GetHashCode(); }
        }

        private void End(string sql, string savePointSql) {
            if (mInTransaction) {
                Run(mHost != null ? savePointSql : sql, null, c => c.ExecuteNonQuery());
                if (mHost == null) tWriters.Remove(Database);
                mInTransaction = false;
            }
        }

        public void Commit() {
            Go();
            var host = mHost;
            End("COMMIT", "RELEASE " + SavePoint);
            mHost = null;
            if (host != null) {
                host.SchemaDone.UnionWith(SchemaDone);
            } else {
                Schema.Commit(SchemaDone);
            }
            SchemaDone.Clear();
        }

        public void Rollback() {
            mQueue.Clear();
            End("ROLLBACK", "ROLLBACK TO " + SavePoint + "; RELEASE " + SavePoint);
            mHost = null;
            SchemaDone.Clear();
        }

        /// <summary>Work not committed is rolled back.</summary>
        public void Dispose() {
            try {
                if (mConnection.State == System.Data.ConnectionState.Open) {
                    Rollback();
                }
            } finally {
                mConnection.Dispose();
            }
        }

        // ---- commands

        private T Run<T>(string sql, IList<object> parameters, Func<SqliteCommand, T> run) {
            using (var command = Connection.CreateCommand()) {
                command.CommandText = sql;
                if (parameters != null) {
                    for (int i = 0; i < parameters.Count; i++) {
                        command.Parameters.Add(new SqliteParameter("@p" + i, DbValue.ToDb(parameters[i])));
                    }
                }
                return Forks.Utils.Data.SqlMonitor.Track(sql, () => run(command));
            }
        }

        internal int Execute(string sql, IList<object> parameters) {
            return Run(sql, parameters, c => c.ExecuteNonQuery());
        }

        internal SqliteDataReader Query(string sql, IList<object> parameters) {
            return Run(sql, parameters, c => c.ExecuteReader());
        }

        /// <summary>The first value of a statement that reads (no transaction is opened).</summary>
        internal object Scalar(string sql) {
            return Run(sql, null, c => c.ExecuteScalar());
        }

        /// <summary>Runs a built statement (a write in the transaction), after making the tables of the classes it uses.</summary>
        private T RunDom<T>(Func<ISqlDom> compile, Func<SqliteCommand, T> run, bool write) {
            Go();
            if (write) {
                Begin();
            }
            JoinManager.Used = new HashSet<Type>();
            ISqlDom dom;
            try {
                dom = compile();
                foreach (var type in JoinManager.Used) {
                    Schema.Ensure(this, type);
                }
            } finally {
                JoinManager.Used = null;
            }
            var context = new BuildContext();
            dom.Build(context);
            return Run(SqlText.DateFunctions(context.ToString()), context.Parameters, run);
        }

        // ---- objects

        private string Ensure(Type type) {
            Go();
            Begin();
            return Schema.Ensure(this, type);
        }

        /// <summary>Makes or completes the tables of the mapped classes of the assembly in the transaction; what it did.</summary>
        internal string SyncSchema(System.Reflection.Assembly assembly) {
            return string.Join(", ", DmoTypes.All().Where(t => t.Assembly == assembly).Select(Ensure).Where(done => done != null));
        }

        public void Insert(object dmo) {
            var info = DmoInfo.Get(dmo);
            Ensure(info.Type);
            bool identityInsert = info.IdentityField != null && mIdentityInsert.Contains(info.MappedDBObject);
            if (info.GuidKeyField != null && Guid.Empty.Equals(info.GuidKeyField.GetValue(dmo))) {
                info.GuidKeyField.SetValue(dmo, Guid.NewGuid());
            }
            var fields = info.Columns.Where(f => (f != info.IdentityField || identityInsert)
                && !(f.Column.DefaultValue != null && f.GetValue(dmo) == null)).ToList();
            var values = fields.Select(f => f.GetValue(dmo)).ToList();
            Execute("INSERT INTO [" + info.MappedDBObject + "]" + (fields.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", fields.Select(f => "[" + f.Name + "]"))
                + ") VALUES (" + string.Join(", ", fields.Select((f, i) => "@p" + i)) + ")"), values);
            if (info.IdentityField != null && !identityInsert) {
                info.IdentityField.SetValue(dmo, Run("SELECT last_insert_rowid()", null, c => c.ExecuteScalar()));
            }
            foreach (var detail in info.Details) {
                foreach (var item in Items(detail, dmo)) {
                    SetParentKey(detail, dmo, item);
                    Insert(item);
                }
                AcceptChanges(detail, dmo);
            }
        }

        public void Update(object dmo) {
            if (UpdateRow(dmo) == 0) {
                throw new System.Data.DBConcurrencyException("the " + dmo.GetType().Name + " row to update is not stored or was changed meanwhile");
            }
        }

        /// <summary>Updates the row (checking and raising its row version) and saves its details; the rows changed.</summary>
        private int UpdateRow(object dmo) {
            var info = DmoInfo.Get(dmo);
            Ensure(info.Type);
            if (info.KeyFields.Count == 0) {
                throw new InvalidOperationException("class " + info.Type.FullName + " has no key to update by");
            }
            var fields = info.Columns.Where(f => !info.KeyFields.Contains(f) && f != info.RowVersionField).ToList();
            var values = fields.Select(f => f.GetValue(dmo)).ToList();
            var sets = fields.Select((f, i) => "[" + f.Name + "] = @p" + i).ToList();
            var where = KeyWhere(info, dmo, values);
            object version = null;
            if (info.RowVersionField != null) {
                version = info.RowVersionField.GetValue(dmo);
                sets.Add("[" + info.RowVersionField.Name + "] = [" + info.RowVersionField.Name + "] + 1");
                where += " AND [" + info.RowVersionField.Name + "] = @p" + values.Count;
                values.Add(version);
            }
            // A row of keys only has nothing to set: it counts as updated when it is there.
            int count = sets.Count == 0
                ? Convert.ToInt32(Run("SELECT COUNT(*) FROM [" + info.MappedDBObject + "] WHERE " + where, values, c => c.ExecuteScalar()))
                : Execute("UPDATE [" + info.MappedDBObject + "] SET " + string.Join(", ", sets) + " WHERE " + where, values);
            if (count > 0) {
                if (version != null) {
                    info.RowVersionField.SetValue(dmo, Convert.ToInt64(version) + 1);
                }
                foreach (var detail in info.Details) {
                    SaveDetails(detail, dmo);
                }
            }
            return count;
        }

        private static string KeyWhere(DmoInfo info, object dmo, List<object> values) {
            return string.Join(" AND ", info.KeyFields.Select(k => {
                values.Add(k.GetValue(dmo));
                return "[" + k.Name + "] = @p" + (values.Count - 1);
            }));
        }

        public void Delete(object dmo) {
            var info = DmoInfo.Get(dmo);
            Ensure(info.Type);
            foreach (var detail in info.Details) {
                foreach (var item in StoredDetails(detail, dmo)) {
                    Delete(item);
                }
            }
            var values = new List<object>();
            Execute("DELETE FROM [" + info.MappedDBObject + "] WHERE " + KeyWhere(info, dmo, values), values);
        }

        public void Delete(IDmoIdentity identity) {
            var dmo = Load(identity);
            if (dmo != null) {
                Delete(dmo);
            }
        }

        public object Load(Type type, object id) {
            return Load(new DmoIdentity(type, id));
        }

        public object Load(IDmoIdentity identity) {
            var query = new DmoQuery(identity.DmoType);
            foreach (var pair in identity.Keys) {
                query.Where.Conditions.Add(DQCondition.EQ(pair.Key, pair.Value));
            }
            return ExecuteScalar(query);
        }

        public void AddNew(object dmo) {
            mQueue.Add(() => Insert(dmo));
        }

        public void AddUpdate(object dmo) {
            mQueue.Add(() => Update(dmo));
        }

        public void AddDelete(object dmo) {
            mQueue.Add(() => Delete(dmo));
        }

        public void AddUpdateOrInsert(object dmo) {
            mQueue.Add(() => UpdateOrInsert(dmo));
        }

        public void AddInsertOrUpdate(object dmo) {
            AddUpdateOrInsert(dmo);
        }

        /// <summary>Updates the stored row of the object's key, or inserts it when there is none.</summary>
        private void UpdateOrInsert(object dmo) {
            var info = DmoInfo.Get(dmo);
            bool unsaved = info.IdentityField != null && Convert.ToInt64(info.IdentityField.GetValue(dmo)) == 0;
            if (unsaved || info.KeyFields.Count == 0 || UpdateRow(dmo) == 0) {
                Insert(dmo);
            }
        }

        public void Go() {
            if (mFlushing) {
                return;
            }
            mFlushing = true;
            try {
                while (mQueue.Count > 0) {
                    var action = mQueue[0];
                    mQueue.RemoveAt(0);
                    action();
                }
            } finally {
                mFlushing = false;
            }
        }

        // ---- details (OneToMany)

        private static IEnumerable<object> Items(DmoFieldInfo detail, object dmo) {
            var list = detail.GetValue(dmo) as IEnumerable;
            return list == null ? new object[0] : list.Cast<object>().ToList();
        }

        private static void AcceptChanges(DmoFieldInfo detail, object dmo) {
            var collection = detail.GetValue(dmo) as DmoCollectionBase;
            if (collection != null) {
                collection.AcceptChanges();
            }
        }

        private static void SetParentKey(DmoFieldInfo detail, object parent, object item) {
            var itemInfo = DmoInfo.Get(item);
            var parentInfo = DmoInfo.Get(parent);
            foreach (var join in detail.Joins) {
                itemInfo.Field(join.OtherProperty).SetValue(item, parentInfo.Field(join.SelfProperty).GetValue(parent));
            }
        }

        private DmoQuery DetailQuery(DmoFieldInfo detail, object parent) {
            var attr = (OneToManyAttribute)detail.FieldMapAttr;
            var parentInfo = DmoInfo.Get(parent);
            var query = new DmoQuery(attr.DetailDmoType);
            foreach (var join in detail.Joins) {
                query.Where.Conditions.Add(DQCondition.EQ(join.OtherProperty, parentInfo.Field(join.SelfProperty).GetValue(parent)));
            }
            if (!string.IsNullOrEmpty(attr.SortProperty)) {
                query.OrderBy.Expressions.Add(DQOrderByExpression.Create(attr.SortProperty, !attr.Ascending));
            }
            return query;
        }

        private List<object> StoredDetails(DmoFieldInfo detail, object parent) {
            return ExecuteList(DetailQuery(detail, parent)).Cast<object>().ToList();
        }

        /// <summary>Makes the stored details match the collection: deletes the missing, updates the kept, inserts the new.</summary>
        private void SaveDetails(DmoFieldInfo detail, object parent) {
            var items = Items(detail, parent).ToList();
            var itemInfo = DmoInfo.Get(((OneToManyAttribute)detail.FieldMapAttr).DetailDmoType);
            Func<object, string> key = o => string.Join("|", itemInfo.KeyFields.Select(k => Convert.ToString(k.GetValue(o))));
            var stored = StoredDetails(detail, parent).ToDictionary(key);
            var kept = new HashSet<string>(items.Select(key));
            foreach (var old in stored.Where(p => !kept.Contains(p.Key))) {
                Delete(old.Value);
            }
            foreach (var item in items) {
                SetParentKey(detail, parent, item);
                if (stored.ContainsKey(key(item))) {
                    UpdateRow(item);
                } else {
                    Insert(item);
                }
            }
            AcceptChanges(detail, parent);
        }

        private void LoadDetails(object dmo) {
            foreach (var detail in DmoInfo.Get(dmo).Details) {
                var items = ExecuteList(DetailQuery(detail, dmo));
                var collection = detail.GetValue(dmo) as IList;
                if (collection == null && detail.Property.CanWrite) {
                    collection = (IList)Activator.CreateInstance(detail.Type);
                    detail.Property.SetValue(dmo, collection, null);
                }
                if (collection is DmoCollectionBase) {
                    ((DmoCollectionBase)collection).Load(items);
                } else if (collection != null) {
                    collection.Clear();
                    foreach (var item in items) {
                        collection.Add(item);
                    }
                }
            }
        }

        public void AttachDmoCollection(DmoCollectionBase collection) {
            foreach (var removed in collection.Removed.Cast<object>().ToList()) {
                if (!collection.Contains(removed)) {
                    Delete(removed);
                }
            }
            foreach (var item in collection.Cast<object>().ToList()) {
                UpdateOrInsert(item);
            }
            collection.AcceptChanges();
        }

        // ---- queries

        public IDQDataReader ExecuteReader(DQueryDom query) {
            Type[] types = null;
            var reader = RunDom(() => query.Compile(null, out types), c => c.ExecuteReader(), false);
            return new DQDataReader(reader, types, query.Columns.Select(c => c.Name).ToArray());
        }

        public object ExecuteScalar(DQueryDom query) {
            using (var reader = ExecuteReader(query)) {
                return reader.Read() ? reader[0] : null;
            }
        }

        private List<object> ReadObjects(DmoQuery dmoQuery, bool first = false) {
            var query = dmoQuery.ToQuery();
            if (first && query.Range.Count < 0 && query.Range.Start == 0) {
                query.Range = SelectRange.Top(1);
            }
            var info = DmoInfo.Get(dmoQuery.DmoType);
            var fields = info.Columns.Concat(info.References).ToList();
            var result = new List<object>();
            using (var reader = ExecuteReader(query)) {
                while (reader.Read()) {
                    var dmo = Activator.CreateInstance(dmoQuery.DmoType, true);
                    for (int i = 0; i < fields.Count; i++) {
                        fields[i].SetValue(dmo, reader[i]);
                    }
                    result.Add(dmo);
                }
            }
            foreach (var dmo in result) {
                LoadDetails(dmo);
            }
            return result;
        }

        public IEnumerable ExecuteReader(DmoQuery query) {
            return ExecuteList(query);
        }

        public object ExecuteScalar(DmoQuery query) {
            return ReadObjects(query, true).FirstOrDefault();
        }

        public IList ExecuteList(DmoQuery query) {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(query.DmoType));
            foreach (var dmo in ReadObjects(query)) {
                list.Add(dmo);
            }
            return list;
        }

        public void Fill(IList list, DmoQuery query) {
            foreach (var item in ReadObjects(query)) {
                list.Add(item);
            }
        }

        public int ExecuteNonQuery(DQUpdateDom update) {
            return RunDom(update.Compile, c => c.ExecuteNonQuery(), true);
        }

        public int ExecuteNonQuery(DQDeleteDom delete) {
            return RunDom(delete.Compile, c => c.ExecuteNonQuery(), true);
        }

        public int ExecuteNonQuery(DQInsertSelectDom insert) {
            return RunDom(() => { JoinManager.Used.Add(insert.DmoType); return insert.Compile(); }, c => c.ExecuteNonQuery(), true);
        }

        // ---- raw SQL

        public int ExecuteSqlNonQuery(string sql) {
            return ExecuteSqlNonQuery(sql, null);
        }

        public int ExecuteSqlNonQuery(string sql, string parameterNames, params object[] values) {
            int count = 0;
            RawSql(sql, parameterNames, values, c => count += c.ExecuteNonQuery());
            return count;
        }

        public object ExecuteSqlScalar(string sql) {
            return ExecuteSqlScalar(sql, null);
        }

        public object ExecuteSqlScalar(string sql, string parameterNames, params object[] values) {
            object result = null;
            RawSql(sql, parameterNames, values, c => result = c.ExecuteScalar());
            // @@ROWCOUNT is an int in SQL Server.
            return Regex.IsMatch(sql, @"^\s*select\s+@@ROWCOUNT\s*;?\s*$", RegexOptions.IgnoreCase) && result is long ? (object)Convert.ToInt32(result) : result;
        }

        /// <summary>
        /// Runs the project's SQL Server text statement by statement after <see cref="SqlText.Translate"/>; a table it
        /// names that does not exist yet is made from the classes mapped to it.
        /// </summary>
        private void RawSql(string batch, string parameterNames, object[] values, Action<SqliteCommand> run) {
            Go();
            batch = Regex.Replace(batch, @"/\*.*?\*/", " ", RegexOptions.Singleline);
            if (!Regex.IsMatch(batch, @"^\s*select\b(?!.*\binto\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline)) {
                Begin();
            }
            var names = (parameterNames ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToArray();
            foreach (var statement in SqlText.Split(batch)) {
                KeyValuePair<string, bool>? identityInsert;
                var sql = SqlText.Translate(statement, out identityInsert);
                if (identityInsert.HasValue) {
                    if (identityInsert.Value.Value) {
                        mIdentityInsert.Add(identityInsert.Value.Key);
                    } else {
                        mIdentityInsert.Remove(identityInsert.Value.Key);
                    }
                }
                if (sql.Trim().Length == 0) {
                    continue;
                }
                for (int attempt = 0; ; attempt++) {
                    try {
                        using (var command = Connection.CreateCommand()) {
                            command.CommandText = sql;
                            for (int i = 0; i < names.Length && values != null && i < values.Length; i++) {
                                if (Regex.IsMatch(sql, Regex.Escape(names[i]) + @"\b", RegexOptions.IgnoreCase)) {
                                    command.Parameters.Add(new SqliteParameter(names[i], DbValue.ToDb(values[i])));
                                }
                            }
                            Forks.Utils.Data.SqlMonitor.Track(sql, () => { run(command); return 0; });
                        }
                        break;
                    } catch (SqliteException e) {
                        var missing = Regex.Match(e.Message, @"no such table: (?:main\.)?(\w+)");
                        if (attempt > 9 || !missing.Success || !Schema.EnsureTable(this, missing.Groups[1].Value)) {
                            throw;
                        }
                    }
                }
            }
        }
    }
}
