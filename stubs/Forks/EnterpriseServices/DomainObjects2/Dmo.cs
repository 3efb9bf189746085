// Stand-in for Forks.EnterpriseServices.DomainObjects2.Dmo and the session interfaces: sessions on one SQLite file per system.
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DomainObjects2 {

    /// <summary>
    /// Keeps one process-wide settings object, which Init sets once under a lock, and opens
    /// sessions on its connection string. The NewSession overloads that take isolation or behavior
    /// arguments ignore them and use the default settings. Any overload without a connection string
    /// throws if Init has not been called. The static Load opens and disposes a session of its own.
    /// SyncSchema casts the given session to the concrete DmoSession. RefreshDependency opens a new
    /// session and reads each affected joined reference field again, using a one-row query per
    /// field.
    /// </summary>
    [Flags]
    public enum SessionBehaviors {
        None = 0,
        NotSet = 0,
        Default = 1,
        Const = 2,
        NewConnection = 4
    }

    /// <summary>Where the data lives: a SQLite connection string, or the path of the file.</summary>
    public class DmoSettings {

        public DmoSettings(string connectionString) {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }
    }

    public interface IDmoSession : IDisposable {
        void Insert(object dmo);
        void Update(object dmo);
        void Delete(object dmo);
        void Delete(IDmoIdentity identity);
        object Load(IDmoIdentity identity);
        object Load(Type type, object id);

        void AddNew(object dmo);
        void AddUpdate(object dmo);
        void AddDelete(object dmo);
        void AddUpdateOrInsert(object dmo);
        void AddInsertOrUpdate(object dmo);
        /// <summary>Runs the queued Add* operations, so generated keys are set.</summary>
        void Go();

        IDQDataReader ExecuteReader(DQueryDom query);
        IEnumerable ExecuteReader(DmoQuery query);
        object ExecuteScalar(DQueryDom query);
        object ExecuteScalar(DmoQuery query);
        IList ExecuteList(DmoQuery query);
        void Fill(IList list, DmoQuery query);
        int ExecuteNonQuery(DQUpdateDom update);
        int ExecuteNonQuery(DQDeleteDom delete);
        int ExecuteNonQuery(DQInsertSelectDom insert);
        void AttachDmoCollection(DmoCollectionBase collection);

        int ExecuteSqlNonQuery(string sql);
        int ExecuteSqlNonQuery(string sql, string parameterNames, params object[] values);
        object ExecuteSqlScalar(string sql);
        object ExecuteSqlScalar(string sql, string parameterNames, params object[] values);
    }

    public interface IDmoSessionWithTransaction : IDmoSession {
        void Commit();
        void Rollback();
    }

    public static class Dmo {

        private static readonly object mLock = new object();
        private static DmoSettings mSettings;

        /// <summary>Sets the default database; 0, or 1 when it was set already (the first setting stays).</summary>
        public static int Init(DmoSettings settings) {
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            lock (mLock) {
                if (mSettings != null) {
                    return 1;
                }
                mSettings = settings;
                return 0;
            }
        }

        public static bool CacheEnabled {
            get { return false; }
        }

        private static string ConnectionString {
            get {
                if (mSettings == null) {
                    throw new InvalidOperationException("Dmo.Init has not been called");
                }
                return mSettings.ConnectionString;
            }
        }

        public static IDmoSessionWithTransaction NewSession() {
            return new DmoSession(ConnectionString);
        }

        public static IDmoSessionWithTransaction NewSession(string connectionString) {
            return new DmoSession(connectionString);
        }

        public static IDmoSessionWithTransaction NewSession(IsolationLevel isolationLevel) {
            return NewSession();
        }

        public static IDmoSessionWithTransaction NewSession(SessionBehaviors behaviors) {
            return NewSession();
        }

        public static IDmoSessionWithTransaction NewSession(SessionBehaviors behaviors, IsolationLevel isolationLevel) {
            return NewSession();
        }

        public static IDmoSessionWithTransaction NewSession(SessionBehaviors include, SessionBehaviors behaviors, IsolationLevel isolationLevel) {
            return NewSession();
        }

        public static object Load(IDmoSession session, Type type, object id) {
            return session.Load(new DmoIdentity(type, id));
        }

        public static object Load(Type type, object id) {
            using (var session = NewSession()) {
                return Load(session, type, id);
            }
        }

        /// <summary>
        /// Creates the tables of the mapped classes of <paramref name="assembly"/> in the session's transaction, or adds the
        /// columns they lack; the tables made or changed ("T, U(+C)"), empty when none.
        /// </summary>
        public static string SyncSchema(IDmoSession session, System.Reflection.Assembly assembly) {
            return ((DmoSession)session).SyncSchema(assembly);
        }

        /// <summary>Reads again the joined read-only fields of <paramref name="dmo"/> that depend on <paramref name="property"/>.</summary>
        public static void RefreshDependency(object dmo, string property) {
            var info = DmoInfo.Get(dmo);
            using (var session = NewSession()) {
                foreach (var field in info.References.Where(f => f.Name == property || f.Joins.Any(j => j.SelfProperty == property))) {
                    var reference = (ReferenceToAttribute)field.FieldMapAttr;
                    var query = new DQueryDom(new JoinAlias(reference.RefDmoClass));
                    query.Columns.Add(DQSelectColumn.Field(reference.RefProperty));
                    foreach (var join in field.Joins) {
                        query.Where.Conditions.Add(DQCondition.EQ(join.OtherProperty, info.Field(join.SelfProperty).GetValue(dmo)));
                    }
                    query.Range = SqlDoms.SelectRange.Top(1);
                    field.SetValue(dmo, session.ExecuteScalar(query));
                }
            }
        }
    }
}
