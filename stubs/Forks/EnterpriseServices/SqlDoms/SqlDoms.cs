// Stand-in for Forks.EnterpriseServices.SqlDoms: the SQL statement tree that a built query becomes, written as SQLite text.
using System;
using System.Collections.Generic;
using System.Text;

namespace Forks.EnterpriseServices.SqlDoms {

    public interface ISqlDom {
        BuildStates Build(BuildContext context);
    }

    public enum BuildStates {
        Done,
        Continue
    }

    public enum DbProviderType {
        Sql2005,
        Sqlite
    }

    public enum DbmsType {
        Sql2005,
        Sqlite
    }

    public enum JoinType {
        Inner,
        Left,
        RightOuterJoin,
        CrossJoin,
        From,
        InnerJoin = Inner,
        Join = Inner,
        LeftJoin = Left,
        LeftOuterJoin = Left
    }

    public enum UnionType {
        Distinct,
        All
    }

    /// <summary>The text of one statement and the values of its parameters (@p0, @p1, ...).</summary>
    public class BuildContext {

        private readonly StringBuilder mText = new StringBuilder();

        public BuildContext() {
            Parameters = new List<object>();
        }

        public IList<object> Parameters { get; private set; }

        public void Append(string text) {
            mText.Append(text);
        }

        /// <summary>Adds a value as a parameter and writes its name.</summary>
        public void AppendParameter(object value) {
            mText.Append("@p").Append(Parameters.Count);
            Parameters.Add(value);
        }

        public void Append(ISqlDom dom) {
            if (dom != null) {
                dom.Build(this);
            }
        }

        public override string ToString() {
            return mText.ToString();
        }
    }

    /// <summary>Top n rows, a page (Start, Count) or all rows.</summary>
    [Serializable]
    public class SelectRange {

        public SelectRange(long start, long count) {
            Start = start;
            Count = count;
        }

        public static readonly SelectRange All = new SelectRange(0, -1);

        public long Start { get; private set; }

        /// <summary>-1 for all rows.</summary>
        public long Count { get; private set; }

        public static SelectRange Top(long count) {
            return new SelectRange(0, count);
        }
    }

    /// <summary>A piece of SQL text with parameter values in it.</summary>
    [Serializable]
    public class SqlFragment : ISqlDom {

        private readonly List<object> mParts = new List<object>();

        public SqlFragment(params object[] parts) {
            foreach (var part in parts) {
                Add(part);
            }
        }

        public bool IsEmpty {
            get { return mParts.Count == 0; }
        }

        public SqlFragment Add(object part) {
            var fragment = part as SqlFragment;
            if (fragment != null) {
                mParts.AddRange(fragment.mParts);
            } else if (part != null) {
                mParts.Add(part);
            }
            return this;
        }

        public SqlFragment AddValue(object value) {
            mParts.Add(new Value { Data = value });
            return this;
        }

        public BuildStates Build(BuildContext context) {
            foreach (var part in mParts) {
                var text = part as string;
                if (text != null) {
                    context.Append(text);
                } else if (part is Value) {
                    context.AppendParameter(((Value)part).Data);
                } else {
                    ((ISqlDom)part).Build(context);
                }
            }
            return BuildStates.Done;
        }

        [Serializable]
        private class Value {
            public object Data;
        }
    }

    public class SqlDomCollection {

        public SqlDomCollection() {
            Expressions = new List<ISqlDom>();
        }

        public IList<ISqlDom> Expressions { get; private set; }
    }

    /// <summary>Common table expressions put before a select, each a name with its columns and a select.</summary>
    public class QueryTableDom {

        public QueryTableDom() {
            Items = new List<KeyValuePair<string, ISqlDom>>();
        }

        public IList<KeyValuePair<string, ISqlDom>> Items { get; private set; }
    }

    /// <summary>A select statement: columns, from, where, group by, having, order by, range and union.</summary>
    public class SelectDom : ISqlDom {

        public SelectDom() {
            Columns = new List<ISqlDom>();
            GroupBy = new SqlDomCollection();
            OrderBy = new SqlDomCollection();
            QueryTableDom = new QueryTableDom();
            Range = SelectRange.All;
        }

        public IList<ISqlDom> Columns { get; private set; }
        public ISqlDom From { get; set; }
        public ISqlDom Where { get; set; }
        public ISqlDom Having { get; set; }
        public SqlDomCollection GroupBy { get; private set; }
        public SqlDomCollection OrderBy { get; private set; }
        public bool Distinct { get; set; }
        public SelectRange Range { get; set; }
        public QueryTableDom QueryTableDom { get; private set; }
        public SelectDom Union { get; set; }
        public UnionType UnionType { get; set; }

        public BuildStates Build(BuildContext context) {
            if (QueryTableDom.Items.Count > 0) {
                context.Append("WITH ");
                for (int i = 0; i < QueryTableDom.Items.Count; i++) {
                    context.Append((i > 0 ? ", " : "") + QueryTableDom.Items[i].Key + " AS (");
                    context.Append(QueryTableDom.Items[i].Value);
                    context.Append(")");
                }
                context.Append(" ");
            }
            // A union whose parts are ranged or ordered keeps each part in its own sub-select.
            bool wrap = Union != null && (Range.Count >= 0 || Range.Start > 0 || OrderBy.Expressions.Count > 0);
            if (wrap) {
                context.Append("SELECT * FROM (");
            }
            context.Append(Distinct ? "SELECT DISTINCT " : "SELECT ");
            AppendList(context, Columns);
            if (From != null) {
                context.Append(" FROM ");
                context.Append(From);
            }
            AppendClause(context, " WHERE ", Where);
            if (GroupBy.Expressions.Count > 0) {
                context.Append(" GROUP BY ");
                AppendList(context, GroupBy.Expressions);
            }
            AppendClause(context, " HAVING ", Having);
            if (OrderBy.Expressions.Count > 0) {
                context.Append(" ORDER BY ");
                AppendList(context, OrderBy.Expressions);
            }
            if (Range.Count >= 0 || Range.Start > 0) {
                context.Append(" LIMIT " + Range.Count + (Range.Start > 0 ? " OFFSET " + Range.Start : ""));
            }
            if (wrap) {
                context.Append(")");
            }
            if (Union != null) {
                context.Append(UnionType == UnionType.All ? " UNION ALL " : " UNION ");
                if (Union.QueryTableDom.Items.Count > 0) {
                    context.Append("SELECT * FROM (");
                    context.Append(Union);
                    context.Append(")");
                } else {
                    context.Append(Union);
                }
            }
            return BuildStates.Done;
        }

        private static void AppendClause(BuildContext context, string keyword, ISqlDom dom) {
            var fragment = dom as SqlFragment;
            if (dom != null && (fragment == null || !fragment.IsEmpty)) {
                context.Append(keyword);
                context.Append(dom);
            }
        }

        private static void AppendList(BuildContext context, IList<ISqlDom> items) {
            for (int i = 0; i < items.Count; i++) {
                if (i > 0) {
                    context.Append(", ");
                }
                context.Append(items[i]);
            }
        }
    }
}
