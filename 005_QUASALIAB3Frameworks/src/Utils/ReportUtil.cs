/*
 * Helpers for report queries. One chains several selects into a UNION that is registered as a
 * query table. The other adds one display column per level of a TreeBaseInfo hierarchy, optionally
 * grouping by it. The first AddTreeBaseInfoShowFields overload joins the tree type to another
 * alias and hands off to the second, which adds the columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 报表统计工具
    /// </summary>
    public static class ReportUtil
    {
        /// <summary>
        /// 注册联合查询表
        /// </summary>
        /// <param name="root"></param>
        /// <param name="queryTableType"></param>
        /// <param name="propertyNames"></param>
        /// <param name="queryList"></param>
        public static void RegisterQueryUnionTable(DQueryDom root, Type queryTableType, IEnumerable<string> propertyNames, params DQueryDom[] queryList)
        {
            int propertyCount = propertyNames.Count();
            DQueryDom preSelect = null;
            // Each query must have one column per property name, otherwise an exception reports
            // both counts. Each query is linked as the UnionNext of the one before, so q0, q1, q2
            // form q0 union q1 union q2, headed by q0.
            for (int i = 0; i < queryList.Length; i++)
            {
                DQueryDom select = queryList[i];
                if (select.Columns.Count != propertyCount)
                {
                    throw new Exception(string.Format("公用表表达式的总列数是{0}然而存在查询列数是{1}",
                        propertyCount, select.Columns.Count));
                }
                if (i > 0)
                {
                    preSelect.UnionNext.Select = select;
                }
                preSelect = select;
            }

            // An empty queryList fails here with IndexOutOfRangeException.
            root.RegisterQueryTable(queryTableType, propertyNames, queryList[0]);
        }

        /// <summary>
        /// 添加任意基于树形关系的结构信息查询字段
        /// </summary>
        /// <typeparam name="T">基于树形关系的类型</typeparam>
        /// <param name="query">要添加字段显示的查询对象</param>
        /// <param name="otherJoinAlias">与从树形关系的别名之间使用的关联字段有依赖的查询对象</param>
        /// <param name="otherJoinField">从树形关系连接的字段</param>
        /// <param name="prefixDisplayName">当没有指定显示名称数组时，定义要指定字段的显示前缀标签</param>
        /// <param name="group">是否对添加的字段对结果集进行分组</param>
        /// <param name="doField">添加相应字段显示后的回调函数</param>
        /// <param name="displayNames">指定要添加字段的显示标签，如果该值=Null或Count=0,将会根据设置的深度从1~N添加</param>
        public static void AddTreeBaseInfoShowFields<T>(DQueryDom query, JoinAlias otherJoinAlias, string otherJoinField, string prefixDisplayName, bool group, Action<string> doField, params string[] displayNames) where T : TreeBaseInfo
        {
            JoinAlias treeInfo = new JoinAlias(typeof(T));
            query.From.AddJoin(JoinType.From, new DQDmoSource(treeInfo),
                DQCondition.EQ(treeInfo, "ID", otherJoinAlias, otherJoinField));

            AddTreeBaseInfoShowFields<T>(query, treeInfo, prefixDisplayName, group, doField, displayNames);


        }
        /// <summary>
        /// 添加任意基于树形关系的结构信息查询字段
        /// </summary>
        /// <typeparam name="T">基于树形关系的类型</typeparam>        
        /// <param name="query">要添加字段显示的查询对象</param>
        /// <param name="treeInfo">与从树形关系的别名之间使用的关联字段有依赖的查询对象</param>
        /// <param name="prefixDisplayName">当没有指定显示名称数组时，定义要指定字段的显示前缀标签</param>
        /// <param name="group">是否对添加的字段对结果集进行分组</param>
        /// <param name="doField">添加相应字段显示后的回调函数</param>
        /// <param name="displayNames">指定要添加字段的显示标签，如果该值=Null或Count=0,将会根据设置的深度从1~N添加</param>
        public static void AddTreeBaseInfoShowFields<T>(DQueryDom query, JoinAlias treeInfo, string prefixDisplayName, bool group, Action<string> doField, params string[] displayNames) where T : TreeBaseInfo
        {

            int? treeDepth = null;
            // Given names fix the level count. Otherwise the largest Depth in T's table is read in
            // a new session, and a null result, as from an empty table, adds no columns.
            if (displayNames.Length > 0)
            {
                treeDepth = displayNames.Length;
            }
            else
            {
                //treeDepth为null时从数据库取
                var depthQuery = new DQueryDom(new JoinAlias(typeof(T)));
                depthQuery.Columns.Add(DQSelectColumn.Max("Depth", null));
                using (var session = Forks.EnterpriseServices.DomainObjects2.Dmo.NewSession())
                {
                    treeDepth = (int?)session.ExecuteScalar(depthQuery);
                }
                if (!treeDepth.HasValue) return;
            }

            // Level i adds column TreeDeep{i}Name labelled displayNames[i-1] or prefix|i, e.g.
            // prefix Area with max depth 2 gives TreeDeep1Name as Area|1 and TreeDeep2Name as
            // Area|2. Each level is also grouped if requested, and its label is passed to doField.
            for (int i = 1; i <= treeDepth; i++)
            {
                string displayStr = prefixDisplayName + "|" + i.ToString();
                var displayFiled = "TreeDeep" + i.ToString() + "Name";
                if (displayNames.Length > 0 && i - 1 < displayNames.Length)
                {
                    displayStr = displayNames[i - 1];
                }
                query.Columns.Add(DQSelectColumn.Create(
                     DQExpression.Field(treeInfo, displayFiled),
                     displayStr));
                if (group)
                    query.GroupBy.Expressions.Add(DQExpression.Field(treeInfo, displayFiled));
                if (doField != null)
                    doField(displayStr);
            }
        }
    }

}
