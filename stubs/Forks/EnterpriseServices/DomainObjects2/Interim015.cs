// Stand-in for the Forks ORM (DomainObjects2, DQuery): the declarations 015 calls beyond 003's, until the real ORM replaces them.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DomainObjects2 {
    [Serializable]
    public class CTuple<T1, T2> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3> : CTuple<T1, T2> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3) : base(item1, item2) { Item3 = item3; }
        public T3 Item3 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3, T4> : CTuple<T1, T2, T3> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3) { Item4 = item4; }
        public T4 Item4 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3, T4, T5> : CTuple<T1, T2, T3, T4> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) : base(item1, item2, item3, item4) { Item5 = item5; }
        public T5 Item5 { get; set; }
    }

    public sealed partial class OneToManyAttribute {
        public OneToManyAttribute(Type detailDmoType, string sortProperty, bool ascending) { DetailDmoType = detailDmoType; SortProperty = sortProperty; }
    }

    public partial interface IDmoSession {
        void Insert(object dmo);
        void Update(object dmo);
        void Delete(object dmo);
    }

    public partial interface IDmoSessionWithTransaction {
        void AddInsertOrUpdate(object dmo);
    }
}

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {
    public static partial class DQCondition {
        public static IDQExpression InEQ(string field, object value) { throw new NotImplementedException(); }
        public static IDQExpression InEQ(IDQExpression left, IDQExpression right) { throw new NotImplementedException(); }
        public static IDQExpression GreaterThanOrEqual(string field, object value) { throw new NotImplementedException(); }
        public static IDQExpression Between(string field, object low, object high) { throw new NotImplementedException(); }
        public static IDQExpression Between(IDQExpression value, object low, object high) { throw new NotImplementedException(); }
        public static IDQExpression IsNotNull(IDQExpression value) { throw new NotImplementedException(); }
    }

    public static partial class DQExpression {
        public static IDQExpression NULL { get { throw new NotImplementedException(); } }
        public static IDQExpression Add(IDQExpression left, IDQExpression right) { throw new NotImplementedException(); }
        public static IDQExpression Subtract(IDQExpression left, IDQExpression right) { throw new NotImplementedException(); }
        public static IDQExpression IfNull(IDQExpression value, IDQExpression replacement) { throw new NotImplementedException(); }
        public static IDQExpression LogicCase(params IDQExpression[] whenThenElse) { throw new NotImplementedException(); }
    }

    public static partial class DQSelectColumn {
        public static IDQSelectColumn Field(string name, JoinAlias alias) { throw new NotImplementedException(); }
        public static IDQSelectColumn Sum(string name) { throw new NotImplementedException(); }
        public static IDQSelectColumn Sum(JoinAlias alias, string name) { throw new NotImplementedException(); }
        public static IDQSelectColumn Max(string name) { throw new NotImplementedException(); }
        public static IDQSelectColumn Max(string name, JoinAlias alias) { throw new NotImplementedException(); }
        public static IDQSelectColumn Count(string name) { throw new NotImplementedException(); }
    }

    public static class DQField {
        public static string ColumnNameOf<T>(Expression<Func<T, object>> property) { throw new NotImplementedException(); }
    }

    public class DQGroupBy {
        public IList<IDQExpression> Expressions { get { throw new NotImplementedException(); } }
    }

    public partial class DQueryDom {
        public DQGroupBy GroupBy { get { throw new NotImplementedException(); } }
        public void RegisterQueryTable(Type type, string[] columns, DQueryDom query) { throw new NotImplementedException(); }
    }

    public partial class DQFrom {
        public void AddJoin(JoinType type, JoinAlias alias, IDQExpression condition) { throw new NotImplementedException(); }
    }
}
