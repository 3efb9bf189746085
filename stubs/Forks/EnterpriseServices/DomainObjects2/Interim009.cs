// Stand-in for the parts of the Forks ORM (DomainObjects2, DQuery) that 009 calls besides those of 003 and 016, until the ORM stand-in.
using System;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DomainObjects2 {

    public partial interface IDmoSessionWithTransaction {
        void Go();
    }

    public partial interface IDmoFieldInfo {
        void SetValue(object dmo, object value);
    }
}

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    public class DmoQuery {
        public DmoQuery(Type type) { throw new NotImplementedException("DmoQuery comes with the ORM stand-in"); }
        public DQGroupCondition Where { get { throw new NotImplementedException(); } }
        public DQOrderBy OrderBy { get { throw new NotImplementedException(); } }
        public SelectRange Range { get; set; }
    }

    public abstract class DQueryTableRef { }

    public partial class DQDmoSource : DQueryTableRef { }

    public partial class DQFrom {
        public void AddJoin(JoinType type, DQueryTableRef source, IDQExpression condition) { throw new NotImplementedException("DQFrom comes with the ORM stand-in"); }
    }

    public partial class DQueryDom {
        public bool Distinct { get; set; }
    }

    public static partial class DQCondition {
        public static IDQExpression GreaterThanOrEqual(string field, object value) { throw new NotImplementedException("DQCondition comes with the ORM stand-in"); }
    }

    public static partial class DQExpression {
        public static IDQExpression Add(IDQExpression left, IDQExpression right) { throw new NotImplementedException("DQExpression comes with the ORM stand-in"); }
    }

    public static partial class DQSelectColumn {
        public static IDQSelectColumn Count() { throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in"); }
        public static IDQSelectColumn Field(string name, JoinAlias alias) { throw new NotImplementedException("DQSelectColumn comes with the ORM stand-in"); }
    }
}

namespace Forks.EnterpriseServices.SqlDoms {

    public class SqlDomCollection {
        public System.Collections.Generic.IList<ISqlDom> Expressions { get { throw new NotImplementedException("SqlDoms come with the ORM stand-in"); } }
    }

    public class QueryTableDom {
        public System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, ISqlDom>> Items { get { throw new NotImplementedException("SqlDoms come with the ORM stand-in"); } }
    }

    public class SelectDom : ISqlDom {
        public SqlDomCollection GroupBy { get { throw new NotImplementedException("SqlDoms come with the ORM stand-in"); } }
        public SqlDomCollection OrderBy { get { throw new NotImplementedException("SqlDoms come with the ORM stand-in"); } }
        public bool Distinct { get; set; }
        public QueryTableDom QueryTableDom { get { throw new NotImplementedException("SqlDoms come with the ORM stand-in"); } }
    }
}
