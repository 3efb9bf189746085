/*
 * Restricts a query to IDs produced by a one-column subquery by registering the subquery as a
 * query table and inner joining it on a foreign key.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 查询表辅助类
    /// </summary>
    public static class QueryTableUtil
    {



        /// <summary>
        /// 添加ID条件,这个会自动添加查询表IDTable，IDTable2，IDTable3到query对象的查询表针集里
        /// 不允许在一个query里面添加4个IDTable
        /// </summary>
        /// <param name="query"></param>
        /// <param name="foreignKey">外键字段</param>
        /// <param name="subQuery">子查询对象</param>
        public static void AddQueryTableIDConditon(DQueryDom query, IDQExpression foreignKey, DQueryDom subQuery)
        {
            PCheck.IsTrue(subQuery.Columns.Count == 1);
            // Registration is keyed by type, so IDTable, IDTable2 and IDTable3 allow up to three
            // such conditions per query; a fourth throws NotSupportedException.
            Type idTableType = GetNotRegistedIDTableType(query);
            query.RegisterQueryTable(idTableType, new string[] { "ID" }, subQuery);

            JoinAlias idTable = new JoinAlias(idTableType);
            // The inner join drops rows whose foreign key is absent from the subquery and repeats
            // a row once for each duplicate ID the subquery returns.
            query.From.AddJoin(JoinType.Inner, new DQDmoSource(idTable),
                DQCondition.EQ(DQExpression.Field(idTable, "ID"), foreignKey));
        }

        private static Type GetNotRegistedIDTableType(DQueryDom query)
        {
            if (!query.QueryTableRegisted(typeof(IDTable)))
            {
                return typeof(IDTable);
            }
            else if (!query.QueryTableRegisted(typeof(IDTable2)))
            {
                return typeof(IDTable2);
            }
            else if (!query.QueryTableRegisted(typeof(IDTable3)))
            {
                return typeof(IDTable3);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        class IDTable
        {
              
            public long ID { get; set; }
        }

        /// <summary>
        /// Inherits ID, so each extra table maps the same single column.
        /// </summary>
        class IDTable2 : IDTable
        {


        }




        class IDTable3 : IDTable
        {


        }

    }
}
