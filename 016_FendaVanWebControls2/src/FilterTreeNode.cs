/*
 * Node of a filter tree, holding a text, a value, an optional tag, a Selected flag and an ordered
 * child list that enumerating the node walks. Select marks one node by a slash-separated path of
 * values and clears its siblings and children. GetSelectedItem follows the chain of selected
 * children down from a node. The class is serializable so a whole tree can be kept in ViewState,
 * which also requires any Tag to be serializable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections;
using System.Web;
using StringBuilder = System.Text.StringBuilder;

namespace FendaVan.WebControls2
{
    [Serializable]
    public class FilterTreeNode : IEnumerable<FilterTreeNode>
    {
        public FilterTreeNode(string text, string value, object tag = null)
        {
            this.Text = text;
            this.Value = value;
            this.Tag = tag;
        }
        List<FilterTreeNode> mChilds = new List<FilterTreeNode>();
        object mTag;

        public object Tag
        {
            get
            {
                return this.mTag;
            }
            set
            {
                this.mTag = value;
            }
        }

        /// <summary>
        /// Example: path /A/B splits into A and B. The walk finds the child valued A, then A's
        /// child valued B. It then clears Selected on A's children, sets B, and clears B's
        /// children. Ancestors keep their flags. The first child with a matching value wins, a
        /// missing segment throws, and an empty path selects this node itself.
        /// </summary>
        public FilterTreeNode Select(string path)
        {
            string[] names = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            FilterTreeNode node = this;
            FilterTreeNode nodeParent = null;
            for (int i = 0; i < names.Length; i++)
            {
                bool finded = false;
                foreach (FilterTreeNode x in node.Childs)
                {
                    FilterTreeNode n = (FilterTreeNode)x;
                    if (n.Value == names[i])
                    {
                        finded = true;
                        nodeParent = node;
                        node = n;
                        break;
                    }
                }
                if (!finded)
                {
                    throw new Exception(string.Format("未能找到路径:{0}", path));
                }
            }
            if (nodeParent != null)
            {
                foreach (FilterTreeNode x in nodeParent.Childs)
                {
                    FilterTreeNode n = (FilterTreeNode)x;
                    n.Selected = false;
                }
            }
            node.Selected = true;
            foreach (FilterTreeNode x in node.Childs)
            {
                FilterTreeNode n = (FilterTreeNode)x;
                n.Selected = false;
            }
            return node;
        }
        string mText;

        public string Text
        {
            get
            {
                return this.mText;
            }
            set
            {
                this.mText = value;
            }
        }
        string mValue;

        public string Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                this.mValue = value;
            }
        }
        bool mSelected;

        public bool Selected
        {
            get
            {
                return this.mSelected;
            }
            set
            {
                this.mSelected = value;
            }
        }
        string mPath;
        /// <summary>
        /// Set by FilterTree while it builds its links; Select works from values and doesn't read
        /// it.
        /// </summary>
        internal string Path
        {
            get
            {
                return this.mPath;
            }
            set
            {
                this.mPath = value;
            }
        }
        public List<FilterTreeNode> Childs
        {
            get
            {
                return this.mChilds;
            }
        }
        string mChildTypeName;
        public string ChildTypeName
        {
            get
            {
                return this.mChildTypeName;
            }
            set
            {
                this.mChildTypeName = value;
            }
        }

        #region IEnumerable<FilterTreeNode> 成员

        public IEnumerator<FilterTreeNode> GetEnumerator()
        {
            return this.mChilds.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.mChilds.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// 得到当前选中的项目
        /// </summary>
        /// <returns></returns>
        internal FilterTreeNode GetSelectedItem()
        {
            return GetSelectedNode(this);
        }

        /// <summary>
        /// Descends through the first selected child at each level. A root with A selected and A's
        /// child B selected gives B; a node with no selected child returns itself.
        /// </summary>
        private FilterTreeNode GetSelectedNode(FilterTreeNode parent)
        {
            foreach (FilterTreeNode c in parent.Childs)
            {
                if (c.Selected) return GetSelectedNode(c);
            }
            return parent;
        }

    }
}
