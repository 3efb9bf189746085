// Stand-in for the parts of the Forks ORM (DomainObjects2, DQuery, XDQueries, SqlDoms) that 016 calls, until the ORM stand-in.
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Schema;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DomainObjects2 {

    public class DmoFieldInfo {
        public Type FieldType {
            get { throw new NotImplementedException("DmoInfo comes with the ORM stand-in"); }
        }
    }

    /// <summary>A collection of the details of a BO.</summary>
    public abstract class DmoCollectionBase {
        public void Move(int index, int newIndex) {
            throw new NotImplementedException("DmoCollectionBase comes with the ORM stand-in");
        }
    }
}

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    public interface IDQSelectColumn {
        string Name { get; }

        IDQExpression Expression { get; }
    }

    public static partial class DQSelectColumn {
        public static IDQSelectColumn Field(string name) {
            throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in");
        }

        public static IDQSelectColumn Min(string name) {
            throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in");
        }

        public static IDQSelectColumn Create(IDQExpression expression, string name) {
            throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in");
        }

        public static IDQSelectColumn SumUp(string name, string alias) {
            throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in");
        }
    }

    [Serializable]
    public class DQOrderByExpression {
        public static DQOrderByExpression Create(IDQExpression expression, bool desc) {
            throw new NotImplementedException("DQOrderByExpression comes with the ORM stand-in");
        }

        public static DQOrderByExpression Create(string field) {
            throw new NotImplementedException("DQOrderByExpression comes with the ORM stand-in");
        }

        public static DQOrderByExpression Create(string field, bool desc) {
            throw new NotImplementedException("DQOrderByExpression comes with the ORM stand-in");
        }
    }

    [Serializable]
    public class DQOrderBy {
        public IList<DQOrderByExpression> Expressions {
            get { throw new NotImplementedException("DQOrderBy comes with the ORM stand-in"); }
        }

        /// <summary>Puts a sort ahead of the others.</summary>
        public void AddFirstSort(DQOrderByExpression expression) {
            throw new NotImplementedException("DQOrderBy comes with the ORM stand-in");
        }
    }
}

namespace Forks.EnterpriseServices.DomainObjects2.XDQueries {

    /// <summary>The XML query language.</summary>
    public static class XDQuery {
        public static DQueryDom Parse(XmlReader reader, IDictionary<string, object> parameters) {
            throw new NotImplementedException("XDQuery comes with the ORM stand-in");
        }

        public static XmlSchema Schema {
            get { throw new NotImplementedException("XDQuery comes with the ORM stand-in"); }
        }
    }
}

namespace Forks.EnterpriseServices.SqlDoms {

    /// <summary>The rows a query returns: all, the first n, or n from a start.</summary>
    [Serializable]
    public class SelectRange {
        public static readonly SelectRange All = new SelectRange(0, long.MaxValue);

        public SelectRange(long start, long count) {
            Start = start;
            Count = count;
        }

        public long Start { get; }

        public long Count { get; }

        public static SelectRange Top(long count) {
            return new SelectRange(0, count);
        }
    }
}
