// Interim stand-in for the Forks ORM members the floor programs' local database needs; replaced by the real ORM at merge.
using System;
using System.Collections;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DomainObjects2 {

    public static class Dmo {
        public static IDmoSessionWithTransaction NewSession(string connectionString) { throw new NotImplementedException(); }
    }

    public interface IDmoSession : IDisposable {
        void Insert(object dmo);
        void Update(object dmo);
        void Delete(object dmo);
        object ExecuteScalar(DQueryDom query);
        IList ExecuteList(DmoQuery query);
        int ExecuteNonQuery(DQUpdateDom update);
        object ExecuteSqlScalar(string sql);
    }

    public interface IDmoSessionWithTransaction : IDmoSession {
        void Commit();
    }

    public enum KeyGenType { CommonDB, Identity, InitiativeInsert }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MapToTableAttribute : Attribute {
        public MapToTableAttribute(string table) { Table = table; }
        public string Table { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class KeyFieldAttribute : Attribute {
        public KeyFieldAttribute(string field, KeyGenType keyGenType) { Field = field; KeyGenType = keyGenType; }
        public string Field { get; }
        public KeyGenType KeyGenType { get; }
    }

    /// <summary>A tuple that serializers can build (parameterless constructor, settable items).</summary>
    public class CTuple<T1, T2> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    public class CTuple<T1, T2, T3, T4> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3, T4 item4) { Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        public T4 Item4 { get; set; }
    }
}

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    public interface IDQExpression { }

    public sealed class JoinAlias {
        public JoinAlias(Type dmoType) { throw new NotImplementedException(); }
    }

    public sealed class DQGroupCondition : IDQExpression {
        public IList<IDQExpression> Conditions { get { throw new NotImplementedException(); } }
    }

    public static class DQCondition {
        public static IDQExpression EQ(string field, object value) { throw new NotImplementedException(); }
        public static IDQExpression GreaterThanOrEqual(string field, object value) { throw new NotImplementedException(); }
        public static IDQExpression LessThan(string field, object value) { throw new NotImplementedException(); }
    }

    public sealed class DQSelectColumn {
        public static DQSelectColumn Count() { throw new NotImplementedException(); }
    }

    public sealed class DQOrderByExpression {
        public static DQOrderByExpression Create(string field, bool desc) { throw new NotImplementedException(); }
    }

    public sealed class DQOrderBy {
        public IList<DQOrderByExpression> Expressions { get { throw new NotImplementedException(); } }
    }

    public sealed class DQueryDom {
        public DQueryDom(JoinAlias root) { throw new NotImplementedException(); }
        public IList<DQSelectColumn> Columns { get { throw new NotImplementedException(); } }
        public DQGroupCondition Where { get { throw new NotImplementedException(); } }
    }

    public sealed class DmoQuery {
        public DmoQuery(Type dmoType) { throw new NotImplementedException(); }
        public DQGroupCondition Where { get { throw new NotImplementedException(); } }
        public DQOrderBy OrderBy { get { throw new NotImplementedException(); } }
    }

    public sealed class DQUpdateColumn {
        public DQUpdateColumn(string field, object value) { throw new NotImplementedException(); }
    }

    public sealed class DQUpdateDom {
        public DQUpdateDom(Type dmoType) { throw new NotImplementedException(); }
        public IList<DQUpdateColumn> Columns { get { throw new NotImplementedException(); } }
        public DQGroupCondition Where { get { throw new NotImplementedException(); } }
    }
}
