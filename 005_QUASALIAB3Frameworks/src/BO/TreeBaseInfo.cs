/*
 * Abstract base for tree-shaped business objects that keeps each node's ancestor path in one
 * TreeNodePath. That path is exposed as a Depth plus eight columns, TreeDeep1ID through
 * TreeDeep8ID. Every column getter and setter passes straight through to the path, so loading the
 * columns fills the path, and SetParent changes what the columns report. TreeName and
 * ParentTreeName put a depth-based prefix from TreeUtil in front of Name or ParentName. PlaceField
 * and GetQueryField turn a depth into the matching column name.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DataDictionary;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>
    /// 树结构的BO基类
    /// </summary>
    [Serializable]
    public abstract class TreeBaseInfo : BaseInfo {

        /// <summary>树形嵌套数据结构</summary>
        private TreeNodePath mNodePath = null;

        /// <summary>树结构基类</summary>
        protected TreeBaseInfo() {
            // Every node starts with a fresh path, which all the TreeDeep properties and Depth
            // then read and write.
            mNodePath = TreeNodePath.Create();
        }

        /// <summary>上级ID</summary>
        [DFRemapNullConverter(0L)]
        [DFExtProperty("WebControlType", DFEditControl.SmartCombo)]
        [DFExtProperty("DisplayField", "ParentTreeName")]
        [LogicName("上级节点")]
        public long ParentID { get; set; }

        /// <summary>树形结构深度</summary>
        [DbColumn(AllowNull = false, DefaultValue = 0)]
        public int Depth {
            get {
                // Depth is held by the path itself rather than in a separate field.
                return mNodePath.Depth;
            }
            set {
                mNodePath.Depth = value;
            }
        }

        /// <summary>树形路径</summary>
        [DbColumn(Index = IndexType.NonClusteredIndex)]
        public long TreeDeep1ID {
            get {
                // Levels are 1-based while path slots are 0-based, so TreeDeepNID maps to
                // mNodePath[N-1].
                return mNodePath[0];
            }
            set {
                mNodePath[0] = value;
            }
        }

        /// <summary>树形路径</summary>
        [DbColumn(Index = IndexType.NonClusteredIndex)]
        public long TreeDeep2ID {
            get {
                return mNodePath[1];
            }
            set {
                mNodePath[1] = value;
            }
        }

        /// <summary>树形路径</summary>
        [DbColumn(Index = IndexType.NonClusteredIndex)]
        public long TreeDeep3ID {
            get {
                return mNodePath[2];
            }
            set {
                mNodePath[2] = value;
            }
        }

        /// <summary>树形路径</summary>
        [DbColumn(Index = IndexType.NonClusteredIndex)]
        public long TreeDeep4ID {
            get {
                return mNodePath[3];
            }
            set {
                mNodePath[3] = value;
            }
        }

        /// <summary>树形路径</summary>
        public long TreeDeep5ID {
            // Only levels 1 to 4 carry an index attribute. Levels 5 to 8 are mapped without one.
            get {
                return mNodePath[4];
            }
            set {
                mNodePath[4] = value;
            }
        }

        /// <summary>树形路径</summary>
        public long TreeDeep6ID {
            get {
                return mNodePath[5];
            }
            set {
                mNodePath[5] = value;
            }
        }

        /// <summary>树形路径</summary>
        public long TreeDeep7ID {
            get {
                return mNodePath[6];
            }
            set {
                mNodePath[6] = value;
            }
        }

        /// <summary>树形路径</summary>
        public long TreeDeep8ID {
            get {
                return mNodePath[7];
            }
            set {
                mNodePath[7] = value;
            }
        }

        /// <summary>树形嵌套数据结构</summary>
        [NonDmoProperty]
        public TreeNodePath NodePath {
            get {
                return mNodePath;
            }
        }

        /// <summary>定位字段</summary>
        [NonDmoProperty]
        public string PlaceField {
            get {
                // Example: Depth 3 gives "TreeDeep3ID", the column that holds this node's level-3
                // ancestor ID.
                return "TreeDeep" + Depth + "ID";
            }
        }

        /// <summary>设置父节点</summary>
        public void SetParent(TreeBaseInfo parent) {
            // With no parent, the path is replaced by a new one whose level-1 slot holds this
            // node's own ID, which makes the node a root. ID is read at call time, so it must
            // already be set.
            if (parent == null) {
                mNodePath = TreeNodePath.Create();
                mNodePath[0] = this.ID;
            } else {
                // With a parent, the existing path object is passed to Append together with the
                // parent's path and this ID, instead of being replaced.
                NodePath.Append(parent.NodePath, ID);
            }
        }

        /// <summary>按TreeName获取Depth</summary>
        /// <param name="treeName"></param>
        /// <returns></returns>
        public static int GetDepthByTreeName(string treeName) {
            return TreeUtil.GetDepthByTreeName(treeName);
        }

        /// <summary>根据树形名称, 获取查询字段</summary>
        /// <param name="treeName"></param>
        /// <returns></returns>
        public static string GetQueryField(string treeName) {
            // Example: a treeName that TreeUtil resolves to depth 2 yields "TreeDeep2ID".
            int depth = GetDepthByTreeName(treeName);
            return "TreeDeep" + depth + "ID";
        }

        /// <summary>获取指定当前节点的指定层次的ID</summary>
        public long GetTreeDeepID(int level) {
            // level is 1-based, so level 1 returns TreeDeep1ID (path slot 0). Any value outside 1
            // to 8 throws.
            switch (level) {
                case 1:
                    return this.TreeDeep1ID;
                case 2:
                    return this.TreeDeep2ID;
                case 3:
                    return this.TreeDeep3ID;
                case 4:
                    return this.TreeDeep4ID;
                case 5:
                    return this.TreeDeep5ID;
                case 6:
                    return this.TreeDeep6ID;
                case 7:
                    return this.TreeDeep7ID;
                case 8:
                    return this.TreeDeep8ID;
                default:
                    throw new Exception("Level not in 1~8");
            }
        }

        /// <summary>权限树树形名称</summary>
        [NonDmoProperty]
        [LogicName("权限树树形名称")]
        public string TreeName {
            get {
                // The prefix comes from the current Depth, so changing Depth changes TreeName.
                return TreeUtil.GetTreePrefix(this.Depth) + this.Name;
            }
        }

        /// <summary>父权限树树形名称</summary>
        [NonDmoProperty]
        public string ParentTreeName {
            get {
                // Uses Depth - 1 because the parent sits one level above this node.
                return TreeUtil.GetTreePrefix(this.Depth - 1) + this.ParentName;
            }
        }

        /// <summary>父级树形结构名</summary>
        public abstract string ParentName { get; set; }
    }
}
