/*
 * Builds DQuery order-by clauses and WHERE conditions for tree-shaped objects. Each row stores its
 * level in Depth and its path in the eight columns TreeDeep1ID through TreeDeep8ID. The text
 * helpers turn a depth into a prefix of box-drawing characters and back again, then map a depth to
 * its path column. The condition helpers look up each node's Depth with a separate database query
 * through GetDepth. They then add an equality test on that node's level column. The overloads
 * taking a foreign key or a QBELink key add the join or read the ID, then delegate to the
 * overloads that take a tree alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 树形结构工具类。
    /// </summary>
    public static class TreeUtil
    {
        /// <summary>
        /// 增加树形排序。注意不支持排序特性里的列名
        /// </summary>
        public static void AddTreeOrderBy(Forks.EnterpriseServices.DomainObjects2.DQuery.DQOrderBy orderBy)
        {
            // Sorting level by level on the path columns keeps each row after the rows that share
            // its ancestors. Eight columns match the 1–8 range that GetPropertyByDepth accepts.
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep1ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep2ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep3ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep4ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep5ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep6ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep7ID"));
            orderBy.Expressions.Add(DQOrderByExpression.Create("TreeDeep8ID"));
        }

        /// <summary>
        /// 增加树形排序。根据SortFieldAttribute特性决定排序字段，如果该类没有该特性，将忽略排序列。
        /// </summary>
        public static void AddTreeOrderByWithSort(Type dmoType, DQueryDom query)
        {
            // Without SortFieldAttribute this falls back to the plain path-column ordering above.
            SortFieldAttribute attr = dmoType.EGetNullableAttribute<SortFieldAttribute>();
            if(attr == null)
            {
                AddTreeOrderBy(query.OrderBy);
            }
            else
            {
                string lastName = attr.Field;
                // For each level i, the same type is left-joined on TreeDeep{i}ID under the alias
                // "TreeDeep{i}ID_tree", for example "TreeDeep1ID_tree". At each level the order is
                // that ancestor's Depth, then the attribute's sort field, then its ID. A left join
                // keeps rows whose deeper path columns are empty. ID breaks ties when sort values
                // are equal.
                for (int i = 1; i <= 8; i++)
                {
                    string column = string.Format("TreeDeep{0}ID", i);
                    var alias = query.EJoin(dmoType, column, Forks.EnterpriseServices.SqlDoms.JoinType.Left, null, column + "_tree");
                    query.OrderBy.Expressions.Add(DQOrderByExpression.Create(alias, "Depth"));
                    query.OrderBy.Expressions.Add(DQOrderByExpression.Create(alias, lastName));
                    query.OrderBy.Expressions.Add(DQOrderByExpression.Create(alias, "ID"));
                }
            }
        }

        /// <summary>
        /// 获得树形前缀
        /// </summary>
        public static string GetTreePrefix(int? depth)
        {
            // Null counts as depth 0, and anything below 1 gives no prefix. Depth 1 gives "├" and
            // depth 3 gives "││├", which is depth−1 bars followed by one branch mark.
            depth = depth ?? 0;
            if (depth < 1)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < depth - 1; i++)
                sb.Append("│");
            sb.Append("├");
            return sb.ToString();
        }

        /// <summary>
        /// 由树形的层次名称获得该名称对应的层次。
        /// │├12345中，其层次为2。
        /// 本方法只计算名称，毋需考虑是否能展开查询。
        /// </summary>
        public static int GetDepthByTreeName(string treeName)
        {
            // This inverts GetTreePrefix: the branch mark sits at index depth−1. A name with no
            // branch mark is treated as level 1. Only the first "├" is considered.
            if (treeName.IndexOf("├") < 0) return 1;
            return treeName.IndexOf("├") + 1;
        }
        /// <summary>
        /// 由树形的层次获得对应的属性名称。
        /// 若该层次超出支持的层次，必将抛出异常。
        /// </summary>
        public static string GetPropertyByDepth(int depth)
        {
            // The range 1–8 matches the eight TreeDeep{n}ID columns. Depth 3 gives "TreeDeep3ID".
            if (depth > 8 || depth < 1)
                throw new ApplicationException("不支持" + depth + "级分类");
            return "TreeDeep" + depth + "ID";
        }
        /// <summary>
        /// 由树形的层次名称获得该名称对应的属性名称。
        /// 若树形的层次名称指向的层次超出支持的层次，必将抛出异常。
        /// </summary>
        public static string GetPropertyByTreeName(string treeName)
        {
            return GetPropertyByDepth(GetDepthByTreeName(treeName));
        }

        /// <summary>
        /// 将输入的树形ID构造为or?or?... 的语法并追加等值条件到查询中。
        /// </summary>
        public static void AddTreeMultiSelectConditions<TTreeBaseInfo>(
            DQueryDom query,
            long[] treeIDList,
            JoinAlias treeAlias
        ) where TTreeBaseInfo : TreeBaseInfo
        {
            // With an empty list, no condition is added and no depth lookups run.
            if (!treeIDList.Any())
                return;
            List<IDQExpression> andConditions = new List<IDQExpression>();
            // Each ID costs one database query to find its Depth. That ID is then compared with
            // the path column for its own level, so nodes at different levels can be mixed in one
            // list.
            foreach (long treeID in treeIDList)
            {
                int depth = GetDepth<TTreeBaseInfo>(treeID);
                andConditions.Add(
                    DQCondition.EQ(treeAlias
                        , GetPropertyByDepth(depth), treeID));
            }
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.Or(andConditions));
        }

        /// <summary>
        /// 将输入的树形ID构造为or?or?... 的语法并追加等值条件到查询中。
        /// </summary>
        public static void AddTreeMultiSelectConditions<TTreeBaseInfo>(
            DQueryDom query,
            long[] treeIDList,
            string foreignKey = "",
            JoinAlias sourceAlias = null
        )
            where TTreeBaseInfo : TreeBaseInfo
        {
            Type type = typeof(TTreeBaseInfo);
            if (string.IsNullOrEmpty(foreignKey))
            {
                // By default the foreign key is the tree type's class name plus "_ID", read from
                // the root source of the query.
                foreignKey = type.Name + "_ID";
            }
            if (sourceAlias == null)
            {
                sourceAlias = query.From.RootSource.Alias;
            }
            JoinAlias treeAlias = new JoinAlias(typeof(TTreeBaseInfo));
            // The inner join is added before the ID list is checked, so it stays in the query even
            // when the list is empty.
            query.From.AddJoin(Forks.EnterpriseServices.SqlDoms.JoinType.Inner
                , new DQDmoSource(treeAlias)
                , DQCondition.EQ(treeAlias, "ID", sourceAlias, foreignKey));
            AddTreeMultiSelectConditions<TTreeBaseInfo>(query, treeIDList, treeAlias);
        }

        /// <summary>
        /// 将查询器中某QBELink指向的树形ID构造为or?or?... 的语法并追加等值条件到查询中。
        /// </summary>
        public static void AddTreeMultiSelectConditions<TTreeBaseInfo>(
            DQueryDom query,
            QueryContainer queryContainer,
            string QBELinkKey,
            JoinAlias treeAlias
        ) where TTreeBaseInfo : TreeBaseInfo
        {
            IQBELink qbeLink;
            if (!queryContainer.Links.TryGetValue(QBELinkKey, out qbeLink)
                || qbeLink.IsEmpty)
                return;
            // The link value is expected to be an ArrayList of boxed longs. Cast<long> throws on
            // any other element type.
            long[] treeIDList = ((System.Collections.ArrayList)qbeLink.Value)
                .Cast<long>()
                .ToArray();
            AddTreeMultiSelectConditions<TTreeBaseInfo>(query, treeIDList, treeAlias);
        }

        /// <summary>
        /// Joins the tree type on the foreign key with the same defaults as the overload that takes
        /// an ID list. It then reads the IDs from the QBELink. The join is added even when the link
        /// is missing or empty.
        /// </summary>
        public static void AddTreeMultiSelectConditions<TTreeBaseInfo>(
            DQueryDom query,
            QueryContainer queryContainer,
            string QBELinkKey,
            string foreignKey = "",
            JoinAlias sourceAlias = null
        )
            where TTreeBaseInfo : TreeBaseInfo
        {
            Type type = typeof(TTreeBaseInfo);
            if (string.IsNullOrEmpty(foreignKey))
            {
                foreignKey = type.Name + "_ID";
            }
            if (sourceAlias == null)
            {
                sourceAlias = query.From.RootSource.Alias;
            }
            JoinAlias treeAlias = new JoinAlias(typeof(TTreeBaseInfo));
            query.From.AddJoin(Forks.EnterpriseServices.SqlDoms.JoinType.Inner
                , new DQDmoSource(treeAlias)
                , DQCondition.EQ(treeAlias, "ID", sourceAlias, foreignKey));
            AddTreeMultiSelectConditions<TTreeBaseInfo>(query, queryContainer, QBELinkKey, treeAlias);
        }

        #region 将树形ID的等值条件追加到查询中。

        /// <summary>
        /// 将输入的树形ID按其层次追加等值条件到查询中。
        /// </summary>
        public static void AddTreeCondition<TTreeBaseInfo>(
            DQueryDom query,
            long treeBaseInfoID,
            JoinAlias treeAlias
        ) where TTreeBaseInfo : TreeBaseInfo
        {
            // This adds one database query for the node's Depth and one equality test on that
            // level's path column. The test is ANDed into the existing group.
            int depth = GetDepth<TTreeBaseInfo>(treeBaseInfoID);
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ(treeAlias
                        , GetPropertyByDepth(depth), treeBaseInfoID));

        }

        /// <summary>
        /// 将输入的树形ID按其层次追加等值条件到查询中。
        /// </summary>
        public static void AddTreeCondition<TTreeBaseInfo>(
            DQueryDom query,
            long treeBaseInfoID,
            string foreignKey = "",
            JoinAlias sourceAlias = null
        )
            where TTreeBaseInfo : TreeBaseInfo
        {
            Type type = typeof(TTreeBaseInfo);
            if (string.IsNullOrEmpty(foreignKey))
            {
                foreignKey = type.Name + "_ID";
            }
            // An inner join on ID = foreign key restricts the results to rows that reference a
            // tree node.
            JoinAlias treeAlias = new JoinAlias(typeof(TTreeBaseInfo));
            if (sourceAlias == null)
            {
                sourceAlias = query.From.RootSource.Alias;
            }
            query.From.AddJoin(Forks.EnterpriseServices.SqlDoms.JoinType.Inner
                , new DQDmoSource(treeAlias)
                , DQCondition.EQ(treeAlias, "ID", sourceAlias, foreignKey));
            AddTreeCondition<TTreeBaseInfo>(query, treeBaseInfoID, treeAlias);
        }

        /// <summary>
        /// 将查询器中某QBELink指向的树形ID按其层次追加等值条件到查询中。
        /// </summary>
        public static void AddTreeCondition<TTreeBaseInfo>(
            DQueryDom query,
            QueryContainer queryContainer,
            string QBELinkKey,
            string foreignKey = "",
            JoinAlias sourceAlias = null
        )
            where TTreeBaseInfo : TreeBaseInfo
        {
            // Here a missing or empty link returns before any join is made, so the query is left
            // unchanged. This differs from the multi-select QBELink overload.
            IQBELink qbeLink;
            if (!queryContainer.Links.TryGetValue(QBELinkKey, out qbeLink)
                || qbeLink.IsEmpty)
                return;
            // The link value must be a boxed long. The unboxing cast throws for any other type,
            // including int.
            AddTreeCondition<TTreeBaseInfo>(query, (long)qbeLink.Value, foreignKey, sourceAlias);
        }

        /// <summary>
        /// 将查询器中某QBELink指向的树形ID按其层次追加等值条件到查询中。
        /// </summary>
        public static void AddTreeCondition<TTreeBaseInfo>(
            DQueryDom query,
            QueryContainer queryContainer,
            string QBELinkKey,
            JoinAlias treeAlias
        ) where TTreeBaseInfo : TreeBaseInfo
        {
            IQBELink qbeLink;
            if (!queryContainer.Links.TryGetValue(QBELinkKey, out qbeLink)
                || qbeLink.IsEmpty)
                return;
            AddTreeCondition<TTreeBaseInfo>(query, (long)qbeLink.Value, treeAlias);
        }

        #endregion


        /// <summary>
        /// 获取树形节点的层次数
        /// </summary>
        public static int GetDepth<TTreeBaseInfo>(long treeBaseInfoID) where TTreeBaseInfo : TreeBaseInfo
        {
            // Reads the Depth column of the single row whose ID matches. This is a separate query,
            // run immediately, outside the caller's query.
            var query = new DQueryDom(new JoinAlias(typeof(TTreeBaseInfo)));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("ID", treeBaseInfoID));
            query.Columns.Add(DQSelectColumn.Field("Depth"));
            return query.EExecuteScalar<int>();
        }
        public static int? GetMaxDepth<TTreeBaseInfo>() where TTreeBaseInfo : TreeBaseInfo
        {
            var query = new DQueryDom(new JoinAlias(typeof(TTreeBaseInfo)))
            {
                // MAX(Depth) is taken over every row of the type, with no filter.
                Columns = { DQSelectColumn.Max("Depth", null) }
            };
            return query.EExecuteScalar<int?>();
        }
    }
}
