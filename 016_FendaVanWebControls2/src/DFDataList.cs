/*
 * Shows the items of a collection editor's list as formatted text and lets the user delete one
 * item or clear the whole list. DataBind always rereads the list from the editor. For that reason,
 * removals made directly on that list show up as soon as the control rebinds. A shared item
 * template adds a clear link, a delete link and a label to each item and fills them when the item
 * binds. Delete commands arrive in OnDeleteCommand, and the clear command is caught in
 * OnBubbleEvent.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using System.Collections;
using Forks.EnterpriseServices;
using System.Web.UI.HtmlControls;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 可以在界面上直观的看到其中的对象并且能够加入对象的列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DFDataList<T> : DataList
    {
        /// <summary>
        /// Turns one item into the label text shown for it.
        /// </summary>
        private Func<T, string> mFormater;
        /// <summary>
        /// Source of the list and of the delete permissions; the list it returns is changed in
        /// place.
        /// </summary>
        private IDFCollectionEditor mEditor;

        /// <summary>
        /// OnBubbleEvent
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            DataListCommandEventArgs ce = e as DataListCommandEventArgs;
            // RemoveAll is not a built-in DataList command, so it is handled here before normal
            // bubbling.
            if (ce != null && ce.CommandName == "RemoveAll")
            {
                IList result = mEditor.GetData();
                // Clears the editor's own list, not a copy held by this control.
                result.Clear();
                DataBind();
                // Returning true stops the command from bubbling further.
                return true;
            }
            else
            {
                return base.OnBubbleEvent(source, e);
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="editor">编辑器</param>
        /// <param name="formater">格式化器</param>
        public DFDataList(IDFCollectionEditor editor, Func<T, string> formater)
        {
            mEditor = editor;
            mFormater = formater;
            ItemTemplate = new InnerItemTemplate(this);
            SeparatorTemplate = new LiteralTemplate(" ");
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public override void DataBind()
        {
            // Rebinding to the editor's full list makes each item's index equal its position in
            // that list.
            DataSource = mEditor.GetData();
            base.DataBind();
        }

        protected override void OnDeleteCommand(DataListCommandEventArgs e)
        {
            // The base call raises DeleteCommand first, so handlers still see the item before it
            // is removed.
            base.OnDeleteCommand(e);
            IList list = mEditor.GetData();
            // Removes by ItemIndex, which matches the list position because the data source is the
            // whole list.
            list.RemoveAt(e.Item.ItemIndex);
            DataBind();
        }

        /// <summary>
        /// Template that adds a fixed piece of text; it is used for the space between items.
        /// </summary>
        private class LiteralTemplate : ITemplate
        {
            private string mText;

            public LiteralTemplate(string text)
            {
                mText = text;
            }

            #region ITemplate 成员

            public void InstantiateIn(Control container)
            {
                container.Controls.Add(new LiteralControl(mText));
            }

            #endregion
        }

        private class InnerItemTemplate : ITemplate
        {
            private DFDataList<T> mList;
            private PersistedLiteralControl label;
            private LinkButton button;
            private LinkButton clearAll;
            public InnerItemTemplate(DFDataList<T> list)
            {
                mList = list;
            }

            #region ITemplate 成员

            public void InstantiateIn(Control container)
            {
                // Hidden at first; the binding handler shows it only on the first item.
                clearAll = new LinkButton() { Text = "清空", CommandName = "RemoveAll", Visible = false };
                clearAll.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginRight, "5px");
                container.Controls.Add(clearAll);
                
                button = new LinkButton() { Text = "删除",CommandName="Delete" };
                container.Controls.Add(button);
                label = new PersistedLiteralControl();
                container.Controls.Add(label);
                // The links and label can only be filled once the item's data item exists, which
                // is during DataBinding.
                container.DataBinding += container_DataBinding;
                
            }

            void container_DataBinding(object sender, EventArgs e)
            {
                DataListItem item = sender as DataListItem;
                // The cast requires each list element to be a T.
                T obj = (T)item.DataItem;
                label.Text = mList.mFormater(obj);
                
                button.CommandArgument = item.ItemIndex.ToString();

                //删除
                button.Visible = mList.mEditor.AllowDeletion && mList.mEditor.CanDelete(obj);
                                
                //清空
                clearAll.Visible = button.Visible && item.ItemIndex == 0;
            }

            #endregion
        }
    }
}
