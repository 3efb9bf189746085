/*
 * Helpers that build SQL Server 2005 SQL DOMs from DQuery models, chain several queries into one
 * UNION ALL, and wrap raw SQL text as a view definition.
 */
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Data;
using System;
using System.Collections.Generic;
using System.Linq;


namespace QUASALIA.B3Frameworks.Utils
{
    public static class ViewUtil
    {
        public static ISqlDom CreateSqlDom(DQueryDom dom)
        {
            return dom.Build(DbProviderType.Sql2005, DbmsType.Sql2005);
        }

        public static ISqlDom CreateUnionSqlDom(params DQueryDom[] querys)
        {
            return CreateUnionSqlDomByList(querys);
        }

        public static ISqlDom CreateUnionSqlDomByList(IList<DQueryDom> querys)
        {
            // This assertion runs only in debug builds and requires at least two queries.
            System.Diagnostics.Debug.Assert(querys != null && querys.Count > 1, "创建Union视图必须多于二个查询");
            DQueryDom previous = null;
            // Each query is hung on the previous one's UnionNext with UnionType.All, so duplicate
            // rows are kept. For the list [a, b, c], this sets a→b and b→c, and building a then
            // emits all three.
            foreach (DQueryDom query in querys)
            {
                if (previous != null)
                {
                    previous.UnionNext.Select = query;
                    previous.UnionNext.Type = UnionType.All;
                }
                previous = query;
            }
            return CreateSqlDom(querys[0]);
        }

        internal static ISqlDom CreateSqlDomBySql(string sql)
        {
            return new SqlViewDom(sql);
        }


        private class SqlViewDom : ISqlDom
        {
            private string mSql = "";
            public SqlViewDom(string sql)
            {
                this.mSql = sql;
            }
            /// <summary>
            /// The stored SQL is appended unchanged and the build finishes in one pass, so the text
            /// must already be valid SQL for the target server.
            /// </summary>
            public BuildStates Build(BuildContext context)
            {
                context.Append(this.mSql);
                return BuildStates.Done;
            }
        }
    }
}
