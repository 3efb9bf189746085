/*
 * Builds a filter tree of domain objects level by level from an ordered list of type definitions,
 * and adds matching joins and a selected-node condition to report queries. CreateTreeNodes clears
 * a node and refills it recursively. The root takes the rows of the first defined type that has
 * any. Each later node loads rows of its item's NextType whose ParentField equals the node's ID,
 * so the whole tree is loaded at once. GetChildNodes stores Type, ID and Depth in the tag of each
 * node it builds, and later calls read that tag back. AddDefinedJoinAlias fills the alias
 * dictionary that AddSelectdNodeCondition reads, so it must run first on the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 多类型查询树节点类型定义项
    /// </summary>
    public class MultiTypeQueryTreeDefineItem
    {
        /// <summary>
        /// 节点类型
        /// </summary>
        public Type Type { get; set; }
        /// <summary>
        /// 当树类型的最大深度
        /// </summary>
        public int MaxDepth { get; set; }

        /// <summary>
        /// next树结点
        /// </summary>
        public Type NextType { get; set; }

        /// <summary>
        /// 子结点的字段
        /// </summary>
        public string ParentField { get; set; }
        
    }

    /// <summary>
    /// Tag of each node built by GetChildNodes; Depth is the row's tree depth for tree types and 0
    /// for other types, and ID is the same number as the node's value string.
    /// </summary>
    [Serializable]
    public class MultiTypeQueryTreeNodeTag
    {
        public Type Type { get; set; }

        public int Depth { get; set; }

        public long ID { get; set; }
    }

    /// <summary>
    /// 多类型查询树定义
    /// </summary>
    public class MultiTypeQueryTreeDefine
    {
        List<MultiTypeQueryTreeDefine> mChildren = new List<MultiTypeQueryTreeDefine>();

        /// <summary>
        /// 是否组织架构限制
        /// </summary>
        public bool WithOrganizationLimit { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 子树定义列表
        /// </summary>
        public List<MultiTypeQueryTreeDefine> Children
        {
            get
            {
                return mChildren;
            }
        }

        /// <summary>
        /// Labels a level of children: the plain logical type name for non-tree types, otherwise
        /// the chinseNumbers entry for the depth plus 级, e.g. Depth 1 gives 一级 followed by the
        /// name; the array covers depths 1 to 8.
        /// </summary>
        string GetTypeName(MultiTypeQueryTreeNodeTag info)
        {
            var name = DFInfo.Get(info.Type).LogicName;
            if (!typeof(TreeBaseInfo).IsAssignableFrom(info.Type))
            {
                return name; //非树型就直接返回类型名称
            }
            else 
            {
                return chinseNumbers[info.Depth - 1] + "级" + name;
            
            }
        }
        List<MultiTypeQueryTreeDefineItem> mItems = new List<MultiTypeQueryTreeDefineItem>();
        /// <summary>
        /// 树节点类型列表
        /// </summary>
        public List<MultiTypeQueryTreeDefineItem> Items
        {
            get
            {
                return mItems;
            }
        }

        Type treeBaseInfoType = typeof(TreeBaseInfo);

        /// <summary>
        /// 创建相关的树形结点
        /// </summary>
        /// <param name="treeNode"></param>
        public void CreateTreeNodes(FilterTreeNode treeNode)
        {
            //首先清空所有子结点
            treeNode.Childs.Clear();

            //获取节点标记
            var tag = (MultiTypeQueryTreeNodeTag)treeNode.Tag;

            // Items are tried in order and the first that yields children ends the loop, as does a
            // matching item with no NextType; later items with the same Type act as fallbacks,
            // e.g. an item T→T with MaxDepth 3 followed by an item T→U gives a T node at depth 3,
            // or one with no T children, U children instead.
            foreach (var item in Items)
            {

                //根节点，只能定义一个类型
                if (tag == null)
                {
                    var children = GetChildNodes(item.Type);
                    if (children.Count == 0)
                    {
                        continue;
                    }
                    foreach (FilterTreeNode child in children)
                    {
       
                        // Each child is expanded before it is attached, so recursion goes on until
                        // MaxDepth, a missing NextType or an empty result stops it.
                        CreateTreeNodes(child);
                        treeNode.Childs.Add(child);
                    }
                    // The label comes from the first child's tag; all children here come from one
                    // query on one type.
                    treeNode.ChildTypeName = GetTypeName(children[0].Tag as MultiTypeQueryTreeNodeTag);
                    break;

   
                }
                else if (tag.Type == item.Type)
                {
                    //最大层级的情况下，没有子结点了
                    if (tag.Depth == item.MaxDepth)
                    {
                        continue;
                    }

                    //没有定义下一层级的情况下
                    if (item.NextType == null)
                    {
                        break; //因为没有定义子结点了
                    }
                    else
                    {
                        // The node's value is the parent's ID as a string; ParentField names the
                        // column of NextType that is compared with it.
                        var children = GetChildNodes(item.NextType, long.Parse(treeNode.Value),item.ParentField);
                        if (children.Count == 0)
                        {
                            continue;
                        }
                        foreach (FilterTreeNode child in children)
                        {

                            CreateTreeNodes(child);
                            treeNode.Childs.Add(child);
                        }
                        treeNode.ChildTypeName = GetTypeName(children[0].Tag as MultiTypeQueryTreeNodeTag);
                        break;

                    }
                  
                }
            }
        }

        IList<FilterTreeNode> GetChildNodes(Type type,long? parentID=null,string parentField=null)
        {
            var query = new DQueryDom(new JoinAlias(type));
            
            query.Columns.Add(DQSelectColumn.Field("Name"));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            if (WithOrganizationLimit)
                OrganizationUtil.AddOrganizationLimit(query, type);
            if (treeBaseInfoType.IsAssignableFrom(type))
            {
                query.Columns.Add(DQSelectColumn.Field("Depth"));
            }
            else
            {
                // Non-tree types get a constant 0 Depth column so every row has the three-column
                // shape read by EExecuteList<string, long, int>.
                query.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("0"), "Depth"));
            }
            if (parentID.HasValue)
            {
                query.Where.Conditions.Add(DQCondition.EQ(parentField, parentID));
            }
            if (treeBaseInfoType.IsAssignableFrom(type))
            {
                // Tree types return only top-level rows (ParentID 0) unless the parent filter is
                // itself on ParentID; a root call or a parent of another type yields roots, while
                // a ParentID filter yields direct children.
                if (!parentID.HasValue || parentField != "ParentID")
                {
                    //默认必须是
                    query.Where.Conditions.Add(DQCondition.EQ("ParentID", 0));
                }
               
            }
            return (from tuple in query.EExecuteList<string, long, int>()
                    select new FilterTreeNode(tuple.Item1, tuple.Item2.ToString(),
                                              new MultiTypeQueryTreeNodeTag{ Depth = tuple.Item3, Type = type, ID = tuple.Item2 }))
                                              .ToList();
        }

        /// <summary>
        /// 添加查询类型的数据限制查询条件
        /// </summary>
        /// <param name="query"></param>
        /// <param name="lowestAlias"></param>
        /// <param name="lowestType"></param>
        /// <param name="joinAliasDic"></param>
        public void AddDefinedJoinAlias(DQueryDom query, JoinAlias lowestAlias, Type lowestType, Dictionary<Type, string> joinAliasDic)
        {
            // The dictionary is reset and seeded with the lowest type; since Dictionary.Add throws
            // on a duplicate key, each joined item type must differ from lowestType and from the
            // others.
            joinAliasDic.Clear();
            joinAliasDic.Add(lowestType, lowestAlias.Alias);
            JoinAlias previousAlias = lowestAlias;
            // Walks from last item to first, joining each Type on its ID equal to its ParentField
            // read from the alias joined just before; with items [A, B] this gives B.ID =
            // lowest.(B's ParentField), then A.ID = B.(A's ParentField).
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                var item = mItems[i];
                // Self-nested tree items, whose NextType is their own Type, add no join and no
                // dictionary entry.
                if (item.Type == item.NextType)
                {
                    continue;
                }


                JoinAlias newAlias = new JoinAlias(
                    "__" + item.Type.Name,
                    item.Type);
                query.From.AddJoin(JoinType.From,
                                   new DQDmoSource(newAlias),
                                   DQCondition.EQ(newAlias, "ID", previousAlias, item.ParentField));
                joinAliasDic.Add(item.Type, newAlias.Alias);
                previousAlias = newAlias;
            }
        }

        /// <summary>
        /// 添加选中结点的查询条件
        /// </summary>
        /// <param name="query"></param>
        /// <param name="selectedType"></param>
        /// <param name="id"></param>
        /// <param name="joinAliasDic"></param>
        public void AddSelectdNodeCondition(DQueryDom query, Type selectedType, long id, Dictionary<Type, string> joinAliasDic)
        {
            var alias = JoinAlias.Create(joinAliasDic[selectedType]);
            if (typeof(TreeBaseInfo).IsAssignableFrom(selectedType))
            {
                // For tree types the selected row's stored depth picks the column, e.g. depth 2
                // compares TreeDeep2ID of the joined alias with id; other types compare ID
                // directly.
                var deep = GetTreeDepth(selectedType, id);
                query.Where.Conditions.Add(DQCondition.EQ(alias, string.Format("TreeDeep{0}ID", deep), id));
            }
            else
            {
                query.Where.Conditions.Add(DQCondition.EQ(alias, "ID", id));
            }
            
        }

        private static int GetTreeDepth(Type type, long id)
        {
            var query = new DQueryDom(new JoinAlias(type));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));
            query.Columns.Add(DQSelectColumn.Field("Depth"));
            return query.EExecuteScalar<int>();
        }

        static string[] chinseNumbers = new string[] { "一", "二", "三", "四", "五", "六", "七", "八" };

    }
}
