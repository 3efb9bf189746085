/*
 * Extension helpers for building control trees fluently and for reading and writing view state.
 * EAdd and EWrap add a control and return one of the two controls so calls can be chained.
 * EAddLiteral and the StateBag helpers cover literal text and typed view-state values. The
 * remaining helpers deal with TreeView nodes and JSON strings.
 */
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the added child, so a control can be created, added and configured in one
        /// expression.
        /// </summary>
        public static T EAdd<T>(this Control parent, T item) where T : Control
        {
            parent.Controls.Add(item);
            return item;
        }

        public static T EAdd<T>(this HtmlTable table, T item) where T : HtmlTableRow
        {
            table.Rows.Add(item);
            return item;
        }

        public static T EAdd<T>(this HtmlTableRow row, T item) where T : HtmlTableCell
        {
            row.Cells.Add(item);
            return item;
        }

        /// <summary>
        /// Returns the wrapper, not the inner control, so wrapping nests outward:
        /// a.EWrap(b).EWrap(c) puts a inside b, and b inside c.
        /// </summary>
        public static T EWrap<T>(this Control inner, T wrapper) where T : Control
        {
            wrapper.Controls.Add(inner);
            return wrapper;
        }

        public static void EAddLiteral(this Control con, string text)
        {
            // An InterControlCollection throws from Add, so its doAdd method is used instead.
            if (con.Controls is InterControlCollection)
                ((InterControlCollection)con.Controls).doAdd(new LiteralControl(text));
            else
                con.Controls.Add(new LiteralControl(text));
        }

        public static T EGetProp<T>(this StateBag ViewState, string key, T defaultValue)
        {
            object value = ViewState[key];
            // A missing key gives the default. A stored value of another type makes the cast
            // throw.
            if (value == null)
                return defaultValue;
            return (T)value;
        }

        public static void ESetProp<T>(this StateBag ViewState, string key, T value)
        {
            ViewState[key] = value;
        }

        public static T ECreateChildControl<T>(this Control control, string id) where T : Control, new()
        {
            T child = new T();
            child.ID = id;
            control.Controls.Add(child);
            return child;
        }

        public static void EInitStyle(this TreeView treeView)
        {
            treeView.SelectedNodeStyle.Font.Bold = true;
            treeView.EnableClientScript = true;
        }

        public static TreeNode EGetParent(this TreeNode node, TreeView treeView)
        {
            // Cuts the value path at its last slash, so a node with path a/b/c looks up a/b. A
            // root node's path has no slash, so LastIndexOf gives -1 and Substring throws.
            string parentPath = node.ValuePath.Substring(0, node.ValuePath.LastIndexOf('/'));
            return treeView.FindNode(parentPath);
        }

        public static string EToJson(this string s)
        {
            StringBuilder builder = new StringBuilder();
            // Writes s as a JSON string literal through Json.Serializer and returns that text.
            Json.Serializer.AsString(builder, s);
            return builder.ToString();
        }
    }
}
