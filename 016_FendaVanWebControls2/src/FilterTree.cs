/*
 * Renders a tree of filter choices as link buttons, one group per level, and turns the user's pick
 * into a query condition. The node tree lives in ViewState as DataSource, and children are fetched
 * lazily through GetChildsFunc by node path. Each link posts back its node's path, and
 * RaisePostBackEvent selects that path, raises Select and rebuilds the controls.
 * AddFilterCondition then hands the deepest selected node to FilterAction. In horizontal mode each
 * level's panel becomes its own row, while in vertical mode the next level nests under the
 * selected link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using StringBuilder = System.Text.StringBuilder;

namespace FendaVan.WebControls2
{
    public class FilterTree : Panel, IPostBackEventHandler
    {
        public FilterTree()
        {
            this.CssClass = "FilterTree";
        }
        /// <summary>
        /// Returns the deepest selected node, or the root itself when nothing is selected.
        /// </summary>
        public FilterTreeNode GetSelecteItem()
        {
            return this.DataSource.GetSelectedItem();
        }
        public FilterTreeNode DataSource
        {
            get
            {
                // The root node has empty text, value and path. It is created on first access and
                // kept in ViewState so the tree and its selection survive postbacks, which relies
                // on FilterTreeNode being serializable.
                if (this.ViewState["DataSource"] == null) this.ViewState["DataSource"] = new FilterTreeNode("", "", null) { Path = "" };
                return (this.ViewState["DataSource"] as FilterTreeNode);
            }
        }

        #region 界面即呈相关

        /// <summary>
        /// The default of 0 puts every button of a level on one row; see HPanel.
        /// </summary>
        int mHorizontalRepeatColumns;

        public int HorizontalRepeatColumns
        {
            get
            {
                return mHorizontalRepeatColumns;
            }
            set
            {
                mHorizontalRepeatColumns = value;
            }
        }
        RepeatDirection mRepatDirection = RepeatDirection.Horizontal;
        public RepeatDirection RepeatDirection
        {
            get
            {
                return mRepatDirection;
            }
            set
            {
                this.mRepatDirection = value;
            }
        }
        private class HPanel : Panel
        {
            int mRepeatColumns;

            public int RepeatColumns
            {
                get
                {
                    return this.mRepeatColumns;
                }
                set
                {
                    this.mRepeatColumns = value;
                }
            }
            /// <summary>
            /// Starts a new row whenever the index is a positive multiple of RepeatColumns. With 3
            /// columns and 7 buttons the rows hold 3, 3 and 1. RepeatColumns 0 keeps all cells on
            /// one row.
            /// </summary>
            protected override void RenderChildren(HtmlTextWriter writer)
            {
                writer.Write("<table class=\"FilterTree_Table_HLayout\"><tr>");
                int i = 0;
                foreach (Control c in this.Controls)
                {
                    if (i > 0 && this.RepeatColumns > 0 && i % this.RepeatColumns == 0)
                    {
                        writer.Write("</tr><tr>");
                    }
                    writer.Write("<td nowrap>");
                    c.RenderControl(writer);
                    writer.Write("</td>");
                    i++;
                }
                writer.Write("</tr></table>");
            }
        }

        private class VPanel : Panel
        {
            /// <summary>
            /// Writes one table row per child, whatever the count.
            /// </summary>
            protected override void RenderChildren(HtmlTextWriter writer)
            {
                writer.Write("<table class=\"FilterTree_Table_VLayout\">");

                foreach (Control c in this.Controls)
                {
                    writer.Write("<tr><td nowrap>");
                    c.RenderControl(writer);
                    writer.Write("</td></tr>");
                }
                writer.Write("</table>");

            }
        }


        Panel CreatePanel()
        {
            if (RepeatDirection == RepeatDirection.Horizontal)
                return new HPanel() { RepeatColumns = HorizontalRepeatColumns };
            else return new VPanel();
        }
        /// <summary>
        /// The outer container is always vertical, so in horizontal mode the level panels stack as
        /// rows.
        /// </summary>
        protected override void CreateChildControls()
        {
            VPanel desktop = new VPanel();
            this.Controls.Add(desktop);
            CreateChildControls(desktop, this.DataSource);
        }

        /// <summary>
        /// Maps a node path to that node's children. When null, nodes without cached children stay
        /// leaves.
        /// </summary>
        protected Func<string, List<FilterTreeNode>> GetChildsFunc;

        private void TryGetChilds(FilterTreeNode parentNode)
        {
            // Clears first so repeated calls don't duplicate children.
            parentNode.Childs.Clear();
            if (GetChildsFunc == null) return;
            foreach (var item in GetChildsFunc(parentNode.Path))
            {
                parentNode.Childs.Add(item);
            }
        }

        public Action<DQueryDom, FilterTreeNode> FilterAction;

        #region 全部取消选择按钮
        bool mDisableCancelSelectButton;
        public bool DisableCancelSelectButton
        {
            get
            {
                return mDisableCancelSelectButton;
            }
            set
            {
                mDisableCancelSelectButton = value;
            }
        }

        bool mEnableFirstLevelCancelSelectButton;
        public bool EnableFirstLevelCancelSelectButton
        {
            get
            {
                return this.mEnableFirstLevelCancelSelectButton;
            }
            set
            {
                this.mEnableFirstLevelCancelSelectButton = value;
            }
        }

        bool mDisableLevelName;

        public bool DisableLevelName
        {
            get
            {
                return mDisableLevelName;
            }
            set
            {
                mDisableLevelName = value;
            }
        }

        #endregion

        private void CreateChildControls(Panel parent, FilterTreeNode parentNode)
        {
            // Children already in the ViewState tree are reused, so GetChildsFunc runs only for
            // nodes that have none.
            if (parentNode.Childs.Count == 0)
            {
                TryGetChilds(parentNode);
            }
            // A node with no children ends the recursion without adding a panel.
            if (parentNode.Childs.Count == 0)
            {
                return;
            }
            Panel panel = CreatePanel();
            parent.Controls.Add(panel);
            parent.HorizontalAlign = HorizontalAlign.Left;
            FilterTreeNode selectedNode = null;

            if (!this.DisableLevelName && !string.IsNullOrEmpty(parentNode.ChildTypeName))
            {
                panel.Controls.Add(new LiteralControl(string.Format("<h2>{0}:</h2>",parentNode.ChildTypeName)));
            }
            // The 全部 button posts back the parent's own path, which selects the parent and clears
            // its children. It starts styled as selected and switches to the plain style below
            // once a child is found selected.
            LinkButton button = new LinkButton() { Text = "全部", CssClass = "FilterTreeSelected" };
            // GetPostBackEventReference yields the postback script carrying the path as event
            // argument; the trailing return false stops the link's own navigation.
            button.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(this, parentNode.Path) + ";return false;";
            // The button is shown unless disabled. When disabled, it still appears at the top
            // level if EnableFirstLevelCancelSelectButton is set.
            if (!DisableCancelSelectButton)
            {
                panel.Controls.Add(button);
            }
            else if (EnableFirstLevelCancelSelectButton && parentNode == this.DataSource)
            {
                panel.Controls.Add(button);
            }
            foreach (FilterTreeNode n in parentNode)
            {
                // Paths chain values: under the root, a child valued A gets /A and its child B
                // gets /A/B, the form that FilterTreeNode.Select splits on slashes.
                n.Path = parentNode.Path + "/" + n.Value;
                LinkButton button1 = new LinkButton() { Text = n.Text };
                button1.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(this, n.Path) + ";return false;";
                panel.Controls.Add(button1);
                if (n.Selected)
                {
                    selectedNode = n;
                    button1.CssClass = "FilterTreeSelected";
                    // Vertical mode nests the next level inside this panel, straight after the
                    // selected link and before its later siblings.
                    if (RepeatDirection == RepeatDirection.Vertical)
                    {
                        CreateChildControls(panel, selectedNode);
                    }
                }
                else
                {
                    button1.CssClass = "FilterTree";
                }
            }
            if (selectedNode != null)
            {
                button.CssClass = "FilterTree";
                // Horizontal mode adds the next level to the parent container, giving it a row of
                // its own below this one.
                if (RepeatDirection == RepeatDirection.Horizontal)
                {
                    CreateChildControls(parent, selectedNode);
                }
            }
        }
        #endregion


        /// <summary>
        /// Kept in ViewState, so on a postback it shows that the controls were built on an earlier
        /// request.
        /// </summary>
        private bool IsDataBinded
        {
            get
            {
                return this.ViewState.EGetProp<bool>("IsDataBinded", false);
            }
            set
            {
                this.ViewState.ESetProp("IsDataBinded", value);
            }
        }

        /// <summary>
        /// Per-instance guard so DataBind builds at most once in a request, even when
        /// RaisePostBackEvent also calls it.
        /// </summary>
        bool dataBinded;
        public override void DataBind()
        {
            if (dataBinded) return;
            dataBinded = true;
            // On a later request the previous controls and their child state are dropped before
            // the tree is rebuilt for the new selection.
            if (this.IsDataBinded)
            {
                this.Controls.Clear();
                this.ClearChildState();
            }
            this.IsDataBinded = true;
            this.EnsureChildControls();
        }

        /// <summary>
        /// The argument is a node path from one of the links. A path that matches no node makes
        /// FilterTreeNode.Select throw.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            this.DataSource.Select(eventArgument);
            if (this.Select != null)
            {
                this.Select(this, EventArgs.Empty);
            }
            this.DataBind();
        }

        /// <summary>
        /// Does nothing without FilterAction. Otherwise it passes the query and the deepest
        /// selected node, which is the root when nothing is selected.
        /// </summary>
        public void AddFilterCondition(DQueryDom query)
        {
            if (this.FilterAction != null)
            {
                this.FilterAction(query, this.GetSelecteItem());
            }
        }

        public event EventHandler Select;
    }
}
