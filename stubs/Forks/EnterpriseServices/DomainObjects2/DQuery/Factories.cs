// Stand-in for the Forks query builders (DQCondition, DQExpression, DQSelectColumn, DQOrderByExpression).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    /// <summary>
    /// Builds query expressions out of SQL text fragments and sub-expressions. DQExpression makes
    /// fields, values, arithmetic, functions and CASE forms. DQCondition builds comparisons and
    /// predicates on top of these. The select-column, order-by and group-by classes hold finished
    /// expressions for a query. A plain object passed where an expression is expected becomes a
    /// value expression through Of, while an existing expression is used as it is. Under = or
    /// &lt;&gt;, a null value becomes IS NULL or IS NOT NULL, and an empty IN list becomes the
    /// false test (0 = 1). The CASE builders take when/then pairs, with an odd last item as ELSE.
    /// They put a type carrier, which writes nothing, in front of the text; its type comes from the
    /// first result or ELSE item whose type is not object. AddFirstSort puts a sort at the front
    /// and removes earlier sorts on the same expression object, or on the same field name and
    /// alias.
    /// </summary>
    public static class DQExpression {

        /// <summary>A value, or the expression itself when it is one.</summary>
        internal static IDQExpression Of(object value) {
            return value as IDQExpression ?? new DQValueExpression(value);
        }

        public static IDQExpression Field(string name) {
            return new DQFieldRefExpression(null, name);
        }

        public static IDQExpression Field(JoinAlias alias, string name) {
            return new DQFieldRefExpression(alias, name);
        }

        public static IDQExpression Value(object value) {
            return new DQValueExpression(value);
        }

        public static IDQExpression ConstValue(object value) {
            return new DQValueExpression(value);
        }

        public static IDQExpression NULL {
            get { return new DQValueExpression(null); }
        }

        /// <summary>SQL text written as it is (after the translation of SQL Server constructs).</summary>
        public static IDQExpression Snippet<T>(string sql) {
            return new DQLiteralExpression(sql, typeof(T));
        }

        public static IDQExpression SubQuery(DQueryDom query) {
            return new DQSubQueryExpression(query);
        }

        public static IDQExpression Add(IDQExpression left, IDQExpression right) {
            return Binary(left, " + ", right);
        }

        public static IDQExpression Subtract(IDQExpression left, IDQExpression right) {
            return Binary(left, " - ", right);
        }

        public static IDQExpression Multiply(IDQExpression left, IDQExpression right) {
            return Binary(left, " * ", right);
        }

        public static IDQExpression Divide(IDQExpression left, IDQExpression right) {
            return Binary(left, " / ", right);
        }

        public static IDQExpression BitAnd(IDQExpression left, IDQExpression right) {
            return Binary(left, " & ", right);
        }

        private static IDQExpression Binary(IDQExpression left, string op, IDQExpression right) {
            return new DQComposite(null, "(", left, op, right, ")");
        }

        public static IDQExpression IfNull(IDQExpression value, IDQExpression replacement) {
            return new DQComposite(null, "IFNULL(", value, ", ", replacement, ")");
        }

        public static IDQExpression NullIfZero(IDQExpression value) {
            return new DQComposite(null, "NULLIF(", value, ", 0)");
        }

        /// <summary>Part of a string, from the 1-based start.</summary>
        public static IDQExpression SubStr(IDQExpression value, IDQExpression start, IDQExpression length) {
            return new DQComposite(typeof(string), "SUBSTR(", value, ", ", start, ", ", length, ")");
        }

        public static IDQExpression Sum(IDQExpression value) {
            return new DQComposite(null, "SUM(", value, ")");
        }

        public static IDQExpression Max(IDQExpression value) {
            return new DQComposite(null, "MAX(", value, ")");
        }

        public static IDQExpression Min(IDQExpression value) {
            return new DQComposite(null, "MIN(", value, ")");
        }

        public static IDQExpression Count(IDQExpression value) {
            return new DQComposite(typeof(long), "COUNT(", value, ")");
        }

        public static IDQExpression EQ(IDQExpression left, IDQExpression right) {
            return DQCondition.EQ(left, right);
        }

        public static IDQExpression InEQ(IDQExpression left, IDQExpression right) {
            return DQCondition.InEQ(left, right);
        }

        /// <summary>CASE test WHEN w1 THEN r1 ... [ELSE e] END: pairs after the test, an odd last one is ELSE.</summary>
        public static IDQExpression SimpleCase(IDQExpression test, params IDQExpression[] whenThenElse) {
            var parts = new List<object> { "CASE ", test };
            AddCases(parts, whenThenElse);
            return new DQComposite(null, parts.ToArray());
        }

        /// <summary>CASE WHEN c1 THEN r1 ... [ELSE e] END: condition and result pairs, an odd last one is ELSE.</summary>
        public static IDQExpression LogicCase(params IDQExpression[] whenThenElse) {
            var parts = new List<object> { "CASE" };
            AddCases(parts, whenThenElse);
            return new DQComposite(null, parts.ToArray());
        }

        private static void AddCases(List<object> parts, IDQExpression[] items) {
            int i = 0;
            for (; i + 1 < items.Length; i += 2) {
                parts.AddRange(new object[] { " WHEN ", items[i], " THEN ", items[i + 1] });
            }
            if (i < items.Length) {
                parts.AddRange(new object[] { " ELSE ", items[i] });
            }
            parts.Add(" END");
            // The result type is that of the first result, so a leading NULL does not hide it.
            var typed = items.Where((x, n) => n % 2 == 1 || n == items.Length - 1).FirstOrDefault(x => x.ExpressionType != typeof(object));
            if (typed != null) {
                parts.Insert(0, new DQComposite(null, "", new TypeOnly(typed)));
            }
        }

        /// <summary>Gives its type to a composite and writes nothing.</summary>
        [Serializable]
        private class TypeOnly : DQExpressionBase {
            private readonly IDQExpression mOf;
            internal TypeOnly(IDQExpression of) { mOf = of; }
            public override Type ExpressionType { get { return mOf.ExpressionType; } }
            public override void Accept(IDQueryDomVisitor visitor) { }
            internal override Type TypeIn(SqlWriter writer) { return TypeOf(mOf, writer); }
        }
    }

    public static class DQField {

        /// <summary>The column of the property the lambda reads, as in <c>p => p.Name</c>.</summary>
        public static string ColumnNameOf<T>(Expression<Func<T, object>> property) {
            var body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }

    public static class DQCondition {

        private static IDQExpression Compare(IDQExpression left, string op, IDQExpression right) {
            var value = right as DQValueExpression;
            if (value != null && value.Value == null && (op == " = " || op == " <> ")) {
                return new DQComposite(typeof(bool), "(", left, op == " = " ? " IS NULL)" : " IS NOT NULL)");
            }
            return new DQComposite(typeof(bool), "(", left, op, right, ")");
        }

        public static IDQExpression EQ(string field, object value) { return Compare(DQExpression.Field(field), " = ", DQExpression.Of(value)); }
        public static IDQExpression EQ(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " = ", DQExpression.Of(value)); }
        public static IDQExpression EQ(JoinAlias alias1, string field1, JoinAlias alias2, string field2) { return Compare(DQExpression.Field(alias1, field1), " = ", DQExpression.Field(alias2, field2)); }
        public static IDQExpression EQ(IDQExpression left, IDQExpression right) { return Compare(left, " = ", right); }
        public static IDQExpression EQ(IDQExpression left, object value) { return Compare(left, " = ", DQExpression.Of(value)); }

        public static IDQExpression InEQ(string field, object value) { return Compare(DQExpression.Field(field), " <> ", DQExpression.Of(value)); }
        public static IDQExpression InEQ(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " <> ", DQExpression.Of(value)); }
        public static IDQExpression InEQ(JoinAlias alias1, string field1, JoinAlias alias2, string field2) { return Compare(DQExpression.Field(alias1, field1), " <> ", DQExpression.Field(alias2, field2)); }
        public static IDQExpression InEQ(IDQExpression left, IDQExpression right) { return Compare(left, " <> ", right); }
        public static IDQExpression InEQ(IDQExpression left, object value) { return Compare(left, " <> ", DQExpression.Of(value)); }

        public static IDQExpression GreaterThan(string field, object value) { return Compare(DQExpression.Field(field), " > ", DQExpression.Of(value)); }
        public static IDQExpression GreaterThan(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " > ", DQExpression.Of(value)); }
        public static IDQExpression GreaterThan(IDQExpression left, IDQExpression right) { return Compare(left, " > ", right); }
        public static IDQExpression GreaterThan(IDQExpression left, object value) { return Compare(left, " > ", DQExpression.Of(value)); }

        public static IDQExpression GreaterThanOrEqual(string field, object value) { return Compare(DQExpression.Field(field), " >= ", DQExpression.Of(value)); }
        public static IDQExpression GreaterThanOrEqual(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " >= ", DQExpression.Of(value)); }
        public static IDQExpression GreaterThanOrEqual(IDQExpression left, IDQExpression right) { return Compare(left, " >= ", right); }
        public static IDQExpression GreaterThanOrEqual(IDQExpression left, object value) { return Compare(left, " >= ", DQExpression.Of(value)); }

        public static IDQExpression LessThan(string field, object value) { return Compare(DQExpression.Field(field), " < ", DQExpression.Of(value)); }
        public static IDQExpression LessThan(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " < ", DQExpression.Of(value)); }
        public static IDQExpression LessThan(IDQExpression left, IDQExpression right) { return Compare(left, " < ", right); }
        public static IDQExpression LessThan(IDQExpression left, object value) { return Compare(left, " < ", DQExpression.Of(value)); }

        public static IDQExpression LessThanOrEqual(string field, object value) { return Compare(DQExpression.Field(field), " <= ", DQExpression.Of(value)); }
        public static IDQExpression LessThanOrEqual(JoinAlias alias, string field, object value) { return Compare(DQExpression.Field(alias, field), " <= ", DQExpression.Of(value)); }
        public static IDQExpression LessThanOrEqual(IDQExpression left, IDQExpression right) { return Compare(left, " <= ", right); }
        public static IDQExpression LessThanOrEqual(IDQExpression left, object value) { return Compare(left, " <= ", DQExpression.Of(value)); }

        public static IDQExpression Between(string field, object low, object high) { return Between(DQExpression.Field(field), low, high); }

        public static IDQExpression Between(IDQExpression value, object low, object high) {
            return new DQComposite(typeof(bool), "(", value, " BETWEEN ", DQExpression.Of(low), " AND ", DQExpression.Of(high), ")");
        }

        public static IDQExpression Like(string field, string pattern) { return Like(DQExpression.Field(field), pattern, true); }
        public static IDQExpression Like(string field, string pattern, bool wrap) { return Like(DQExpression.Field(field), pattern, wrap); }
        public static IDQExpression Like(JoinAlias alias, string field, string pattern) { return Like(DQExpression.Field(alias, field), pattern, true); }

        /// <summary>LIKE; with <paramref name="wrap"/> the pattern matches anywhere (%pattern%).</summary>
        public static IDQExpression Like(IDQExpression value, string pattern, bool wrap) {
            return new DQComposite(typeof(bool), "(", value, " LIKE ", DQExpression.Value(wrap ? "%" + pattern + "%" : pattern), ")");
        }

        public static IDQExpression IsNull(IDQExpression value) {
            return new DQComposite(typeof(bool), "(", value, " IS NULL)");
        }

        public static IDQExpression IsNotNull(IDQExpression value) {
            return new DQComposite(typeof(bool), "(", value, " IS NOT NULL)");
        }

        public static IDQExpression Not(IDQExpression condition) {
            return new DQComposite(typeof(bool), "(NOT ", condition, ")");
        }

        /// <summary>value IN (items); an empty list is false.</summary>
        public static IDQExpression InList(IDQExpression value, params IDQExpression[] items) {
            if (items == null || items.Length == 0) {
                return new DQComposite(typeof(bool), "(0 = 1)");
            }
            var parts = new List<object> { "(", value, " IN (" };
            for (int i = 0; i < items.Length; i++) {
                parts.Add(i > 0 ? ", " : "");
                parts.Add(items[i]);
            }
            parts.Add("))");
            return new DQComposite(typeof(bool), parts.ToArray());
        }

        public static IDQExpression InList(IDQExpression value, DQueryDom query) {
            return new DQComposite(typeof(bool), "(", value, " IN ", query, ")");
        }

        public static IDQExpression Exists(DQueryDom query) {
            return new DQComposite(typeof(bool), "(EXISTS ", query, ")");
        }

        public static IDQExpression And(params IDQExpression[] conditions) { return new DQGroupCondition(false, conditions); }
        public static IDQExpression And(IEnumerable<IDQExpression> conditions) { return new DQGroupCondition(false, conditions); }
        public static IDQExpression Or(params IDQExpression[] conditions) { return new DQGroupCondition(true, conditions); }
        public static IDQExpression Or(IEnumerable<IDQExpression> conditions) { return new DQGroupCondition(true, conditions); }
    }

    public interface IDQSelectColumn {
        string Name { get; }
        IDQExpression Expression { get; }
    }

    [Serializable]
    public class DQSelectColumn : IDQSelectColumn {

        public DQSelectColumn(IDQExpression expression, string name) {
            Expression = expression;
            Name = name;
        }

        public string Name { get; private set; }
        public IDQExpression Expression { get; private set; }

        public static DQSelectColumn Create(IDQExpression expression, string name) {
            return new DQSelectColumn(expression, name);
        }

        public static DQSelectColumn Create<T>(IDQExpression expression, string name) {
            return new DQSelectColumn(new DQComposite(typeof(T), expression), name);
        }

        public static DQSelectColumn Field(string name) {
            return new DQSelectColumn(DQExpression.Field(name), name);
        }

        public static DQSelectColumn Field(string name, JoinAlias alias) {
            return new DQSelectColumn(DQExpression.Field(alias, name), name);
        }

        public static DQSelectColumn Sum(string name) {
            return Sum(null, name);
        }

        public static DQSelectColumn Sum(JoinAlias alias, string name) {
            return new DQSelectColumn(DQExpression.Sum(DQExpression.Field(alias, name)), name);
        }

        public static DQSelectColumn Max(string name) {
            return Max(name, null);
        }

        public static DQSelectColumn Max(string name, JoinAlias alias) {
            return new DQSelectColumn(DQExpression.Max(DQExpression.Field(alias, name)), name);
        }

        public static DQSelectColumn Min(string name) {
            return new DQSelectColumn(DQExpression.Min(DQExpression.Field(name)), name);
        }

        public static DQSelectColumn Count() {
            return new DQSelectColumn(new DQComposite(typeof(long), "COUNT(*)"), "Count");
        }

        public static DQSelectColumn Count(string name) {
            return new DQSelectColumn(DQExpression.Count(DQExpression.Field(name)), name);
        }

        /// <summary>The running sum of the field over the rows read so far.</summary>
        public static DQSelectColumn SumUp(string name, JoinAlias alias) {
            return new DQSelectColumn(new DQComposite(null, "SUM(", DQExpression.Field(alias, name), ") OVER (ROWS UNBOUNDED PRECEDING)"), name);
        }
    }

    [Serializable]
    public class DQOrderByExpression {

        public DQOrderByExpression(IDQExpression expression, bool desc) {
            Expression = expression;
            Desc = desc;
        }

        public IDQExpression Expression { get; private set; }
        public bool Desc { get; private set; }

        public static DQOrderByExpression Create(string field, bool desc = false) {
            return new DQOrderByExpression(DQExpression.Field(field), desc);
        }

        public static DQOrderByExpression Create(JoinAlias alias, string field, bool desc = false) {
            return new DQOrderByExpression(DQExpression.Field(alias, field), desc);
        }

        public static DQOrderByExpression Create(IDQExpression expression, bool desc = false) {
            return new DQOrderByExpression(expression, desc);
        }
    }

    [Serializable]
    public class DQOrderBy {

        public DQOrderBy() {
            Expressions = new List<DQOrderByExpression>();
        }

        public IList<DQOrderByExpression> Expressions { get; private set; }

        /// <summary>Puts the sort first, dropping an earlier sort on the same expression.</summary>
        public void AddFirstSort(DQOrderByExpression sort) {
            var field = sort.Expression as DQFieldRefExpression;
            foreach (var old in Expressions.ToList()) {
                var oldField = old.Expression as DQFieldRefExpression;
                if (old.Expression == sort.Expression || field != null && oldField != null && field.FieldName == oldField.FieldName && Equals(field.Alias, oldField.Alias)) {
                    Expressions.Remove(old);
                }
            }
            Expressions.Insert(0, sort);
        }
    }

    [Serializable]
    public class DQGroupBy {

        public DQGroupBy() {
            Expressions = new List<IDQExpression>();
        }

        public IList<IDQExpression> Expressions { get; private set; }
    }
}
