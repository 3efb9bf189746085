// Stand-in for the Forks query objects (DQueryDom, DmoQuery and the update, delete and insert-select statements).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    [Serializable]
    public abstract class DQueryTableRef {
    }

    [Serializable]
    public class DQDmoSource : DQueryTableRef {

        public DQDmoSource(JoinAlias alias) {
            Alias = alias;
        }

        public JoinAlias Alias { get; private set; }
    }

    [Serializable]
    public class DQJoin {
        public JoinType JoinType { get; internal set; }
        public DQDmoSource Source { get; internal set; }
        public IDQExpression Condition { get; internal set; }
    }

    [Serializable]
    public class DQFrom {

        internal DQFrom(JoinAlias root) {
            RootSource = new DQDmoSource(root);
            Joins = new List<DQJoin>();
        }

        public DQDmoSource RootSource { get; private set; }

        public IList<DQJoin> Joins { get; private set; }

        public void AddJoin(JoinType joinType, DQueryTableRef source, IDQExpression condition) {
            Joins.Add(new DQJoin { JoinType = joinType, Source = (DQDmoSource)source, Condition = condition });
        }

        public void AddJoin(JoinType joinType, JoinAlias alias, IDQExpression condition) {
            AddJoin(joinType, new DQDmoSource(alias), condition);
        }
    }

    [Serializable]
    public class DQUnion {
        public DQueryDom Select { get; set; }
        public UnionType Type { get; set; }
    }

    /// <summary>A select over a root table, with joins, columns, conditions, grouping, order, range and union.</summary>
    [Serializable]
    public class DQueryDom : IDQueryDom {

        private readonly List<KeyValuePair<Type, JoinManager.RegisteredTable>> mQueryTables = new List<KeyValuePair<Type, JoinManager.RegisteredTable>>();

        public DQueryDom(JoinAlias root) {
            From = new DQFrom(root);
            Columns = new List<IDQSelectColumn>();
            Where = new DQGroupCondition();
            OrderBy = new DQOrderBy();
            GroupBy = new DQGroupBy();
            Range = SelectRange.All;
            UnionNext = new DQUnion();
        }

        public DQueryDom(Type type)
            : this(new JoinAlias(type)) {
        }

        /// <summary>A query written in XML (XDQuery).</summary>
        public static DQueryDom Parse(string xdquery, IDictionary<string, object> parameters) {
            return XDQueries.XDQuery.Parse(xdquery, parameters);
        }

        public DQFrom From { get; private set; }
        public IList<IDQSelectColumn> Columns { get; private set; }
        public DQConditionedDom Where { get; private set; }
        public DQOrderBy OrderBy { get; private set; }
        public DQGroupBy GroupBy { get; private set; }
        public SelectRange Range { get; set; }
        public bool Distinct { get; set; }
        public DQUnion UnionNext { get; private set; }

        /// <summary>Makes a select usable as the table of <paramref name="type"/>, with the given column names.</summary>
        public void RegisterQueryTable(Type type, IEnumerable<string> columns, DQueryDom query) {
            PCheckNotRegistered(type);
            mQueryTables.Add(new KeyValuePair<Type, JoinManager.RegisteredTable>(type, new JoinManager.RegisteredTable { Columns = columns.ToArray(), Query = query }));
        }

        public bool QueryTableRegisted(Type type) {
            return mQueryTables.Any(p => p.Key == type);
        }

        private void PCheckNotRegistered(Type type) {
            if (QueryTableRegisted(type)) {
                throw new InvalidOperationException("query table " + type.FullName + " is registered already");
            }
        }

        public void Accept(IDQueryDomVisitor visitor) {
            visitor.VisitSubQuery(this);
        }

        public ISqlDom Build(DbProviderType providerType, DbmsType dbmsType) {
            return Compile(null);
        }

        /// <summary>A deep copy; its aliases are copies too, as one graph.</summary>
        public DQueryDom Clone() {
            using (var stream = new MemoryStream()) {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (DQueryDom)formatter.Deserialize(stream);
            }
        }

        internal SelectDom Compile(JoinManager parent) {
            Type[] types;
            return Compile(parent, out types);
        }

        /// <summary>The select statement, and the CLR type of each column.</summary>
        internal SelectDom Compile(JoinManager parent, out Type[] types) {
            var tables = new Dictionary<Type, JoinManager.RegisteredTable>(parent != null ? parent.QueryTables : new Dictionary<Type, JoinManager.RegisteredTable>());
            var select = new SelectDom();
            foreach (var pair in mQueryTables) {
                var body = pair.Value.Query.Compile(new JoinManager(null, tables));
                select.QueryTableDom.Items.Add(new KeyValuePair<string, ISqlDom>(
                    "[" + JoinManager.QueryTableName(pair.Key) + "](" + string.Join(", ", pair.Value.Columns.Select(c => "[" + c + "]")) + ")", body));
                tables[pair.Key] = pair.Value;
            }
            var jm = new JoinManager(parent, tables);
            jm.AddSource(From.RootSource.Alias, JoinType.Inner, true);
            foreach (var join in From.Joins) {
                jm.AddSource(join.Source.Alias, join.JoinType, false);
            }
            foreach (var join in From.Joins.Where(j => j.Condition != null)) {
                jm.SetOn(join.Source.Alias, SqlWriter.Write(join.Condition, jm));
            }
            types = new Type[Columns.Count];
            for (int i = 0; i < Columns.Count; i++) {
                var column = SqlWriter.Write(Columns[i].Expression, jm, out types[i]);
                select.Columns.Add(column.Add(" AS [" + Columns[i].Name + "]"));
            }
            if (Columns.Count == 0) {
                select.Columns.Add(new SqlFragment("*"));
            }
            if (Where.Conditions.Count > 0) {
                select.Where = SqlWriter.Write(Where, jm);
            }
            foreach (var group in GroupBy.Expressions) {
                select.GroupBy.Expressions.Add(SqlWriter.Write(group, jm));
            }
            foreach (var order in OrderBy.Expressions) {
                select.OrderBy.Expressions.Add(SqlWriter.Write(order.Expression, jm).Add(order.Desc ? " DESC" : ""));
            }
            select.From = jm.From();
            select.Distinct = Distinct;
            select.Range = Range ?? SelectRange.All;
            if (UnionNext.Select != null) {
                select.Union = UnionNext.Select.Compile(parent);
                select.UnionType = UnionNext.Type;
            }
            return select;
        }

        public override string ToString() {
            var context = new BuildContext();
            Compile(null).Build(context);
            return context.ToString();
        }
    }

    /// <summary>A query that gives whole objects of one class, with their joined columns and details.</summary>
    [Serializable]
    public class DmoQuery {

        public DmoQuery(Type type) {
            DmoType = type;
            Alias = new JoinAlias(type);
            Where = new DQGroupCondition();
            OrderBy = new DQOrderBy();
            Range = SelectRange.All;
        }

        public Type DmoType { get; private set; }
        internal JoinAlias Alias { get; private set; }
        public DQConditionedDom Where { get; private set; }
        public DQOrderBy OrderBy { get; private set; }
        public SelectRange Range { get; set; }
        public bool Distinct { get; set; }

        /// <summary>The select of every column and joined column of the class.</summary>
        internal DQueryDom ToQuery() {
            var query = new DQueryDom(Alias) { Range = Range, Distinct = Distinct };
            var info = DmoInfo.Get(DmoType);
            foreach (var field in info.Columns.Concat(info.References)) {
                query.Columns.Add(DQSelectColumn.Field(field.Name));
            }
            query.Where.Conditions.AddRange(Where.Conditions);
            foreach (var order in OrderBy.Expressions) {
                query.OrderBy.Expressions.Add(order);
            }
            return query;
        }
    }

    /// <summary>A column of an update: a value or an expression.</summary>
    [Serializable]
    public class DQUpdateColumn {

        public DQUpdateColumn(string name, object value) {
            Name = name;
            Expression = DQExpression.Of(value);
        }

        public DQUpdateColumn(string name, IDQExpression expression) {
            Name = name;
            Expression = expression;
        }

        public string Name { get; private set; }
        public IDQExpression Expression { get; private set; }
    }

    /// <summary>Base of the update and delete statements: a table and conditions.</summary>
    [Serializable]
    public abstract class DQStatementDom {

        protected DQStatementDom(Type type) {
            DmoType = type;
            Alias = new JoinAlias(type);
            From = new DQFrom(Alias);
            Where = new DQGroupCondition();
        }

        public Type DmoType { get; private set; }
        internal JoinAlias Alias { get; private set; }
        public DQFrom From { get; private set; }
        public DQConditionedDom Where { get; private set; }

        /// <summary>The condition, through a select of the row ids when it needs joined tables.</summary>
        internal SqlFragment CompileWhere(JoinManager jm) {
            jm.AddSource(Alias, JoinType.Inner, true);
            foreach (var join in From.Joins) {
                jm.AddSource(join.Source.Alias, join.JoinType, false);
            }
            foreach (var join in From.Joins.Where(j => j.Condition != null)) {
                jm.SetOn(join.Source.Alias, SqlWriter.Write(join.Condition, jm));
            }
            var where = Where.Conditions.Count > 0 ? SqlWriter.Write(Where, jm) : null;
            if (!jm.HasJoins) {
                return where;
            }
            var select = new SelectDom { From = jm.From(), Where = where };
            select.Columns.Add(new SqlFragment("[" + Alias.Alias + "].rowid"));
            return new SqlFragment("rowid IN (", select, ")");
        }

        internal string Table {
            get { return DmoInfo.Get(DmoType).MappedDBObject; }
        }
    }

    [Serializable]
    public class DQUpdateDom : DQStatementDom {

        public DQUpdateDom(Type type)
            : base(type) {
            Columns = new List<DQUpdateColumn>();
        }

        public IList<DQUpdateColumn> Columns { get; private set; }

        internal ISqlDom Compile() {
            var jm = new JoinManager(null, null);
            var where = CompileWhere(jm);
            var sql = new SqlFragment("UPDATE [" + Table + "]" + (jm.HasJoins ? "" : " AS [" + Alias.Alias + "]") + " SET ");
            for (int i = 0; i < Columns.Count; i++) {
                var value = SqlWriter.Write(Columns[i].Expression, jm);
                sql.Add(i > 0 ? ", " : "").Add("[" + Columns[i].Name + "] = ").Add(jm.HasJoins ? Unaliased(value) : value);
            }
            return where == null ? sql : sql.Add(" WHERE ").Add(where);
        }

        private SqlFragment Unaliased(SqlFragment value) {
            return new SqlFragment(new AliasRename(value, "[" + Alias.Alias + "].", "[" + Table + "]."));
        }
    }

    /// <summary>Writes a fragment with one alias replaced by the table name.</summary>
    internal sealed class AliasRename : ISqlDom {

        private readonly ISqlDom mInner;
        private readonly string mFrom;
        private readonly string mTo;

        internal AliasRename(ISqlDom inner, string from, string to) {
            mInner = inner;
            mFrom = from;
            mTo = to;
        }

        public BuildStates Build(BuildContext context) {
            var inner = new BuildContext();
            mInner.Build(inner);
            var text = inner.ToString();
            for (int i = inner.Parameters.Count - 1; i >= 0; i--) {
                text = text.Replace("@p" + i, "\u0001" + i + "\u0002");
            }
            var result = new SqlFragment();
            foreach (var piece in text.Replace(mFrom, mTo).Split('\u0001')) {
                int end = piece.IndexOf('\u0002');
                if (end < 0) {
                    result.Add(piece);
                } else {
                    result.AddValue(inner.Parameters[int.Parse(piece.Substring(0, end))]).Add(piece.Substring(end + 1));
                }
            }
            return result.Build(context);
        }
    }

    [Serializable]
    public class DQDeleteDom : DQStatementDom {

        public DQDeleteDom(Type type)
            : base(type) {
        }

        internal ISqlDom Compile() {
            var jm = new JoinManager(null, null);
            var where = CompileWhere(jm);
            var sql = new SqlFragment("DELETE FROM [" + Table + "]" + (jm.HasJoins ? "" : " AS [" + Alias.Alias + "]"));
            return where == null ? sql : sql.Add(" WHERE ").Add(where);
        }
    }

    /// <summary>INSERT INTO table (columns) SELECT ...: the select's columns fill the named columns in order.</summary>
    [Serializable]
    public class DQInsertSelectDom {

        public DQInsertSelectDom(Type type, DQueryDom select) {
            DmoType = type;
            Select = select;
            Columns = new List<string>();
        }

        public Type DmoType { get; private set; }
        public DQueryDom Select { get; private set; }
        public IList<string> Columns { get; private set; }

        internal ISqlDom Compile() {
            var names = Columns.Count > 0 ? Columns : Select.Columns.Select(c => c.Name).ToList();
            return new SqlFragment("INSERT INTO [" + DmoInfo.Get(DmoType).MappedDBObject + "] (" + string.Join(", ", names.Select(n => "[" + n + "]")) + ") ",
                Select.Compile(null));
        }
    }
}
