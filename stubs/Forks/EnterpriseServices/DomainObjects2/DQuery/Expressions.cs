// Stand-in for the Forks query expressions (Forks.EnterpriseServices.DomainObjects2.DQuery): fields, values, operators, conditions.
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    public interface IDQueryDom {
        void Accept(IDQueryDomVisitor visitor);
    }

    public interface IDQExpression : IDQueryDom, ICloneable {
        ISqlDom Build(JoinManager joinMan);
        Type ExpressionType { get; }
        void ResolveJoin(JoinManager joinMan);
    }

    /// <summary>Walks an expression; the SQL writer is one.</summary>
    public interface IDQueryDomVisitor {
        void VisitLiteral(DQLiteralExpression literal);
        void VisitFieldRef(DQFieldRefExpression field);
        void VisitValue(DQValueExpression value);
        void VisitSubQuery(DQueryDom query);
    }

    /// <summary>Writes expressions as SQLite text with parameters.</summary>
    internal sealed class SqlWriter : IDQueryDomVisitor {

        internal SqlWriter(JoinManager joinManager) {
            JoinManager = joinManager;
            Fragment = new SqlFragment();
        }

        internal JoinManager JoinManager { get; private set; }
        internal SqlFragment Fragment { get; private set; }
        internal Type LastFieldType { get; private set; }

        public void VisitLiteral(DQLiteralExpression literal) {
            Fragment.Add(SqlText.TranslateSnippet(literal.Sql));
        }

        public void VisitFieldRef(DQFieldRefExpression field) {
            Type type;
            Fragment.Add(JoinManager.Field(field.Alias, field.FieldName, out type));
            LastFieldType = type;
        }

        public void VisitValue(DQValueExpression value) {
            if (value.Value == null) {
                Fragment.Add("NULL");
            } else {
                Fragment.AddValue(DbValue.ToDb(value.Value));
            }
        }

        public void VisitSubQuery(DQueryDom query) {
            Fragment.Add("(").Add(query.Compile(JoinManager)).Add(")");
        }

        internal void Text(string text) {
            Fragment.Add(text);
        }

        /// <summary>The SQL of an expression and the CLR type of its values.</summary>
        internal static SqlFragment Write(IDQExpression expression, JoinManager joinManager, out Type type) {
            var writer = new SqlWriter(joinManager);
            expression.Accept(writer);
            type = DQExpressionBase.TypeOf(expression, writer);
            return writer.Fragment;
        }

        internal static SqlFragment Write(IDQExpression expression, JoinManager joinManager) {
            Type type;
            return Write(expression, joinManager, out type);
        }
    }

    /// <summary>Base of the expressions of this stand-in.</summary>
    [Serializable]
    public abstract class DQExpressionBase : IDQExpression {

        public ISqlDom Build(JoinManager joinMan) {
            return SqlWriter.Write(this, joinMan);
        }

        public virtual Type ExpressionType {
            get { return typeof(object); }
        }

        public void ResolveJoin(JoinManager joinMan) {
            Build(joinMan);
        }

        public virtual object Clone() {
            return MemberwiseClone();
        }

        public abstract void Accept(IDQueryDomVisitor visitor);

        /// <summary>The type of the values, once the writer has resolved the fields.</summary>
        internal virtual Type TypeIn(SqlWriter writer) {
            return ExpressionType;
        }

        internal static IDQExpression CloneOf(IDQExpression expression) {
            return expression == null ? null : (IDQExpression)expression.Clone();
        }

        internal static Type TypeOf(IDQExpression expression, SqlWriter writer) {
            var own = expression as DQExpressionBase;
            if (own == null) {
                return expression.ExpressionType;
            }
            var probe = new SqlWriter(writer.JoinManager);
            return own.TypeIn(probe);
        }
    }

    [Serializable]
    public class DQLiteralExpression : DQExpressionBase {

        private readonly Type mType;

        public DQLiteralExpression(string sql, Type type) {
            Sql = sql;
            mType = type;
        }

        public string Sql { get; private set; }

        public override Type ExpressionType {
            get { return mType ?? typeof(object); }
        }

        public override void Accept(IDQueryDomVisitor visitor) {
            visitor.VisitLiteral(this);
        }
    }

    [Serializable]
    public class DQFieldRefExpression : DQExpressionBase {

        public DQFieldRefExpression(JoinAlias alias, string fieldName) {
            Alias = alias;
            FieldName = fieldName;
        }

        /// <summary>Null for the root table of the query.</summary>
        public JoinAlias Alias { get; private set; }

        public string FieldName { get; private set; }

        public override Type ExpressionType {
            get {
                var field = Alias == null || Alias.DmoType == null ? null : Alias.DmoSource.FindField(FieldName);
                return field != null ? field.Type : typeof(object);
            }
        }

        public override void Accept(IDQueryDomVisitor visitor) {
            visitor.VisitFieldRef(this);
        }

        internal override Type TypeIn(SqlWriter writer) {
            writer.VisitFieldRef(this);
            return writer.LastFieldType;
        }
    }

    [Serializable]
    public class DQValueExpression : DQExpressionBase {

        public DQValueExpression(object value) {
            Value = value;
        }

        public object Value { get; private set; }

        public override Type ExpressionType {
            get { return Value == null ? typeof(object) : Value.GetType(); }
        }

        public override void Accept(IDQueryDomVisitor visitor) {
            visitor.VisitValue(this);
        }
    }

    /// <summary>Text and sub-expressions in a row, such as "(a + b)" or "SUM(a)", of a fixed type or of its first typed part.</summary>
    [Serializable]
    internal class DQComposite : DQExpressionBase {

        private object[] mParts;
        private readonly Type mType;

        internal DQComposite(Type type, params object[] parts) {
            mType = type;
            mParts = parts;
        }

        internal IEnumerable<IDQExpression> Children {
            get { return mParts.OfType<IDQExpression>(); }
        }

        public override Type ExpressionType {
            get { return mType ?? Children.Select(c => c.ExpressionType).FirstOrDefault(t => t != typeof(object)) ?? typeof(object); }
        }

        public override object Clone() {
            var clone = (DQComposite)MemberwiseClone();
            clone.mParts = mParts.Select(p => p is IDQExpression ? ((IDQExpression)p).Clone() : p is DQueryDom ? ((DQueryDom)p).Clone() : p).ToArray();
            return clone;
        }

        public override void Accept(IDQueryDomVisitor visitor) {
            foreach (var part in mParts) {
                var text = part as string;
                if (text != null) {
                    var writer = visitor as SqlWriter;
                    if (writer != null) {
                        writer.Text(text);
                    } else {
                        visitor.VisitLiteral(new DQLiteralExpression(text, null));
                    }
                } else if (part is DQueryDom) {
                    visitor.VisitSubQuery((DQueryDom)part);
                } else {
                    ((IDQExpression)part).Accept(visitor);
                }
            }
        }

        internal override Type TypeIn(SqlWriter writer) {
            return mType ?? Children.Select(c => TypeOf(c, writer)).FirstOrDefault(t => t != typeof(object)) ?? typeof(object);
        }
    }

    /// <summary>A query used as a value or a list: "(SELECT ...)".</summary>
    [Serializable]
    internal class DQSubQueryExpression : DQExpressionBase {

        private DQueryDom mQuery;

        internal DQSubQueryExpression(DQueryDom query) {
            mQuery = query;
        }

        public override Type ExpressionType {
            get { return mQuery.Columns.Count > 0 ? mQuery.Columns[0].Expression.ExpressionType : typeof(object); }
        }

        public override object Clone() {
            return new DQSubQueryExpression(mQuery.Clone());
        }

        public override void Accept(IDQueryDomVisitor visitor) {
            visitor.VisitSubQuery(mQuery);
        }
    }

    /// <summary>Conditions joined by AND (or OR); an empty group is true (false for OR).</summary>
    [Serializable]
    public abstract class DQConditionedDom : DQExpressionBase {

        protected DQConditionedDom() {
            Conditions = new DQConditionList();
        }

        public DQConditionList Conditions { get; private set; }

        public override Type ExpressionType {
            get { return typeof(bool); }
        }

        public override object Clone() {
            var clone = (DQConditionedDom)MemberwiseClone();
            clone.Conditions = new DQConditionList();
            foreach (var condition in Conditions) {
                clone.Conditions.Add(CloneOf(condition));
            }
            return clone;
        }
    }

    [Serializable]
    public class DQConditionList : List<IDQExpression> {

        public new DQConditionList Add(IDQExpression condition) {
            base.Add(condition);
            return this;
        }
    }

    [Serializable]
    public class DQGroupCondition : DQConditionedDom {

        public DQGroupCondition()
            : this(false) {
        }

        public DQGroupCondition(bool isOr) {
            IsOr = isOr;
        }

        public DQGroupCondition(bool isOr, IEnumerable<IDQExpression> conditions)
            : this(isOr) {
            Conditions.AddRange(conditions.Where(c => c != null));
        }

        public bool IsOr { get; private set; }

        public override void Accept(IDQueryDomVisitor visitor) {
            var parts = new List<object>();
            if (Conditions.Count == 0) {
                parts.Add(IsOr ? "0 = 1" : "1 = 1");
            } else {
                parts.Add("(");
                for (int i = 0; i < Conditions.Count; i++) {
                    if (i > 0) {
                        parts.Add(IsOr ? " OR " : " AND ");
                    }
                    parts.Add(Conditions[i]);
                }
                parts.Add(")");
            }
            new DQComposite(typeof(bool), parts.ToArray()).Accept(visitor);
        }
    }
}
