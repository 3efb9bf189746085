// Stand-in for Forks.EnterpriseServices.DomainObjects2.JoinAlias and JoinManager: the tables of a query and their SQL names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DomainObjects2 {

    /// <summary>A named use of a class's table in a query; the name is its SQL alias.</summary>
    [Serializable]
    public class JoinAlias {

        private static int mCount;

        public JoinAlias(Type type)
            : this(null, type) {
        }

        public JoinAlias(string alias, Type type) {
            Alias = alias ?? "_" + (type != null ? type.Name : "t") + Interlocked.Increment(ref mCount);
            DmoType = type;
        }

        /// <summary>Names an alias of the query by its name alone.</summary>
        public static JoinAlias Create(string alias) {
            return new JoinAlias(alias, null);
        }

        public string Alias { get; private set; }

        /// <summary>The class, or null for an alias made by <see cref="Create"/>.</summary>
        public Type DmoType { get; private set; }

        public DmoInfo DmoSource {
            get { return DmoType == null ? null : DmoInfo.Get(DmoType); }
        }

        public override bool Equals(object obj) {
            var other = obj as JoinAlias;
            return other != null && other.Alias == Alias;
        }

        public override int GetHashCode() {
            return Alias.GetHashCode();
        }

        public override string ToString() {
            return Alias;
        }
    }

    /// <summary>
    /// The tables of one select while it is turned into SQL: its aliases, the joins added for joined read-only
    /// columns (ReferenceTo), and the enclosing select's manager for correlated sub-queries.
    /// </summary>
    public sealed class JoinManager {

        private readonly JoinManager mParent;
        private readonly List<Source> mSources = new List<Source>();
        private readonly IDictionary<Type, RegisteredTable> mQueryTables;
        private int mAutoCount;

        internal JoinManager(JoinManager parent, IDictionary<Type, RegisteredTable> queryTables) {
            mParent = parent;
            mQueryTables = queryTables ?? new Dictionary<Type, RegisteredTable>();
        }

        internal JoinAlias Root { get; private set; }

        internal IDictionary<Type, RegisteredTable> QueryTables {
            get { return mQueryTables; }
        }

        internal bool HasJoins {
            get { return mSources.Count > 1; }
        }

        /// <summary>The mapped classes used by the statements compiled on this thread since it was set.</summary>
        [ThreadStatic]
        internal static HashSet<Type> Used;

        private void Use(Type type) {
            if (Used != null && type != null && !mQueryTables.ContainsKey(type)) {
                Used.Add(type);
            }
        }

        internal sealed class Source {
            internal JoinAlias Alias;
            internal Type Type;
            internal JoinType JoinType;
            internal ISqlDom On;
            internal Source Parent;
            internal string AutoKey;
        }

        [Serializable]
        internal sealed class RegisteredTable {
            internal string[] Columns;
            internal DQueryDom Query;
        }

        internal void AddSource(JoinAlias alias, JoinType joinType, bool root) {
            if (root) {
                Root = alias;
            }
            var source = new Source { Alias = alias, Type = alias.DmoType ?? Find(alias).Type, JoinType = joinType };
            mSources.Add(source);
            Use(source.Type);
        }

        internal void SetOn(JoinAlias alias, ISqlDom on) {
            mSources.First(s => s.Alias.Equals(alias)).On = on;
        }

        internal string TableName(Type type) {
            return DmoInfo.Get(type).MappedDBObject;
        }

        private Source Find(JoinAlias alias) {
            for (var m = this; m != null; m = m.mParent) {
                var source = m.mSources.FirstOrDefault(s => s.Alias.Equals(alias));
                if (source != null) {
                    return source;
                }
            }
            throw new InvalidOperationException("alias '" + alias.Alias + "' is not part of the query");
        }

        private JoinManager Owner(JoinAlias alias) {
            for (var m = this; m != null; m = m.mParent) {
                if (m.mSources.Any(s => s.Alias.Equals(alias))) {
                    return m;
                }
            }
            return this;
        }

        /// <summary>The SQL of a field of an alias (the root when null) and its CLR type; joins read-only columns.</summary>
        internal string Field(JoinAlias alias, string name, out Type type) {
            var source = Find(alias ?? Root);
            if (name == "*") {
                type = typeof(object);
                return "[" + source.Alias.Alias + "].*";
            }
            var info = DmoInfo.Get(source.Type);
            var field = info.FindField(name);
            if (field == null || field.Kind != DmoFieldKind.Reference) {
                type = field != null ? field.Type : PropertyType(source.Type, name);
                return "[" + source.Alias.Alias + "].[" + name + "]";
            }
            var reference = (ReferenceToAttribute)field.FieldMapAttr;
            var owner = Owner(source.Alias);
            var key = reference.RefDmoClass.FullName + ":" + string.Join(",", field.Joins.Select(j => j.SelfProperty + "=" + j.OtherProperty));
            var joined = owner.mSources.FirstOrDefault(s => s.Parent == source && s.AutoKey == key);
            if (joined == null) {
                joined = new Source {
                    Alias = new JoinAlias(source.Alias.Alias + "_" + (++owner.mAutoCount), reference.RefDmoClass),
                    Type = reference.RefDmoClass, JoinType = JoinType.Left, Parent = source, AutoKey = key
                };
                owner.mSources.Add(joined);
                owner.Use(joined.Type);
                var on = new SqlFragment();
                foreach (var join in field.Joins) {
                    Type ignored;
                    on.Add(on.IsEmpty ? "" : " AND ").Add(owner.Field(joined.Alias, join.OtherProperty, out ignored))
                        .Add(" = ").Add(owner.Field(source.Alias, join.SelfProperty, out ignored));
                }
                joined.On = on;
            }
            Type refType;
            var sql = owner.Field(joined.Alias, reference.RefProperty, out refType);
            type = field.Type;
            return sql;
        }

        private static Type PropertyType(Type type, string name) {
            var property = type.GetProperty(name);
            return property != null ? property.PropertyType : typeof(object);
        }

        /// <summary>The FROM clause: each table followed by the tables joined to it for read-only columns.</summary>
        internal ISqlDom From() {
            var from = new SqlFragment();
            foreach (var source in mSources.Where(s => s.Parent == null)) {
                AppendSource(from, source);
            }
            return from;
        }

        private void AppendSource(SqlFragment from, Source source) {
            bool first = from.IsEmpty;
            bool on = !first && source.On != null;
            if (!first) {
                from.Add(source.JoinType == JoinType.Left ? " LEFT JOIN " : source.JoinType == JoinType.RightOuterJoin ? " RIGHT JOIN "
                    : source.JoinType == JoinType.CrossJoin && !on ? " CROSS JOIN " : " INNER JOIN ");
            }
            var name = mQueryTables.ContainsKey(source.Type) ? QueryTableName(source.Type) : TableName(source.Type);
            from.Add("[" + name + "] AS [" + source.Alias.Alias + "]");
            if (on) {
                from.Add(" ON ").Add(source.On);
            }
            foreach (var joined in mSources.Where(s => s.Parent == source).ToList()) {
                AppendSource(from, joined);
            }
        }

        internal static string QueryTableName(Type type) {
            return DmoInfo.Get(type).MappedDBObject;
        }
    }
}
