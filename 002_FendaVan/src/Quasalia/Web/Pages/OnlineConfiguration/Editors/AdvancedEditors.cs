/*
 * Editor controls for configuration items, each exposing its content through IItemEditor's Value
 * and HasValue. They include a yes/no radio pair, a date input and a decimal box, plus list
 * editors that pair an inner editor with a list box. ListInputBox keeps entries as list item
 * strings and parses them into a T array when read. HashInputBox stores "key:value" strings built
 * by HashItem and reads them into a hashtable type chosen by T. Buttons move values between the
 * inner editor and the list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Forks.Utils;
using Forks.Utils.Configuration;
using FendaVan.WebControls2;


namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    /// <summary>
    /// boolean型编辑器
    /// </summary>
    sealed class BoolEditor : HLayoutPanel, IItemEditor
    {
        /// <summary>
        /// Both buttons share the group name "group", so checking one unchecks the other in the
        /// browser.
        /// </summary>
        readonly RadioButton TrueButton, FalseButton;

        public BoolEditor()
        {
            TrueButton = Add(new RadioButton { GroupName = "group", Text = "是", Checked = true });
            FalseButton = Add(new RadioButton { GroupName = "group", Text = "否" });
        }

        #region IItemEditor 成员

        public object Value
        {
            get => TrueButton.Checked;
            set
            {
                // Null clears both buttons, but reading Value afterwards gives false.
                if (value == null)
                {
                    TrueButton.Checked = false;
                    FalseButton.Checked = false;
                }
                else
                {
                    TrueButton.Checked = (bool)value;
                    FalseButton.Checked = !(bool)value;
                }
            }
        }

        /// <summary>
        /// Always true, since reading the value cannot fail.
        /// </summary>
        public bool HasValue => true;

        #endregion
    }

    public class ListInputBox<TEditor, T> : HLayoutPanel, IItemEditor
        where TEditor : System.Web.UI.Control, IItemEditor, new()
    {
        /// <summary>
        /// 输入控件
        /// </summary>
        public TEditor Editor { get; private set; }
        protected ListBox _list;

        public ListInputBox() { InitControls(); }

        void InitControls()
        {
            Add(CreateLeft());
            Add(CreateRight());
        }

        System.Web.UI.Control CreateLeft()
        {
            var panel = new VLayoutPanel();
            // The inner editor sits above the list box, with the action buttons in a right-hand
            // column.
            Editor = panel.Add(new TEditor());
            _list = panel.Add(new ListBox());
            _list.Width = 200;
            _list.Height = 200;
            return panel;
        }

        System.Web.UI.Control CreateRight()
        {
            var panel = new VLayoutPanel();
            panel.Add(new TSButton("新增", (_, a) =>
            {
                // Add appends the editor's value as text; duplicates are allowed.
                if (Editor.HasValue)
                    _list.Items.Add(new ListItem(Editor.Value.ToString()));
            }));
            panel.Add(new TSButton("替换", (_, a) =>
            {
                if (_list.SelectedIndex != -1 && Editor.HasValue)
                {
                    _list.Items[_list.SelectedIndex].Value = Editor.Value.ToString();
                    _list.Items[_list.SelectedIndex].Text = Editor.Value.ToString();
                }
            }));
            panel.Add(new TSButton("编辑", (_, a) =>
            {
                if (_list.SelectedIndex != -1)
                    if (Editor is IHashItemEditor)
                    {
                        var strs = _list.Items[_list.SelectedIndex].Value;
                        var index = strs.IndexOf(':');
                        Editor.Value = new HashItem(strs.Substring(0, index), strs.Substring(index + 1).ParseTo<T>());
                    }
                    else
                    {
                        // Other editors receive the raw item string.
                        Editor.Value = (_list.Items[_list.SelectedIndex].Value);
                    }
            }));
            panel.Add(new TSButton("删除", (_, a) =>
            {
                if (_list.SelectedIndex == -1)
                    return;
                var i = _list.SelectedIndex;
                _list.Items.RemoveAt(_list.SelectedIndex);
                // The selection moves to the item now at the same position, or to the new last
                // item. Deleting index 2 of 3 selects index 1, and emptying the list gives -1.
                _list.SelectedIndex = System.Math.Min(i, _list.Items.Count - 1);
            }));
            return panel;
        }

        #region IItemEditor 成员

        public bool HasValue => true;

        /// <summary>
        /// 获取列表中所有值转成T类型的数组
        /// </summary>
        public virtual object Value
        {
            get
            {
                // Only item values are used, each parsed with ParseTo<T>.
                return (_list.Items.Cast<ListItem>().Select(x => x.Value).ParseTo<T>()).ToArray();
            }
            set
            {
                _list.Items.Clear();
                // Null leaves the list empty; otherwise any IEnumerable is accepted, with each
                // element shown through ToString.
                if (value != null)
                    foreach (var obj in ((System.Collections.IEnumerable)value))
                    {
                        _list.Items.Add(new ListItem(obj.ToString()));
                    }
            }
        }

        #endregion 
    }

    /// <summary>
    /// Hashtable型编辑器
    /// </summary>
    class HashInputBox<TEditor, T> : ListInputBox<TEditor, T> where TEditor : System.Web.UI.Control, IItemEditor, new()
    {
        #region IItemEditor 成员

        public override object Value
        {
            get
            {
                var items = (_list.Items.Cast<ListItem>().Select(x =>
                                                                     {
                                                                         var i = x.Value.IndexOf(':');
                                                                         var item = new HashItem(x.Value.Substring(0, i),
                                                                                                 x.Value.Substring(i + 1)
                                                                                                  .ParseTo<T>());
                                                                         return item;
                                                                     }));
                return ArrayToHashtable<T>(items);
            }
            set
            {
                _list.Items.Clear();
                if (value != null)
                    foreach (var x in (System.Collections.Generic.IDictionary<string, T>)value)
                    {
                        _list.Items.Add(new ListItem(new HashItem(x.Key, x.Value).ToString()));
                    }
            }
        }

        #endregion
        static object ArrayToHashtable<T1>(System.Collections.Generic.IEnumerable<HashItem> items)
        {
            var HashtableInstance = (System.Collections.IDictionary)Activator.CreateInstance(GetHashtableType(typeof(T1)));
            foreach (var item in items)
            {
                HashtableInstance.Add(item.Key, item.Value);
            }
            return HashtableInstance;
        }

        static Type GetHashtableType(Type type)
        {
            // Only these five value types have a hashtable type; any other T throws.
            if (type == typeof(bool)) return typeof(BoolHashtable);
            if (type == typeof(string)) return typeof(StringHashtable);
            if (type == typeof(decimal)) return typeof(DecimalHashtable);
            if (type == typeof(int)) return typeof(IntHashtable);
            if (type == typeof(DateTime)) return typeof(DateTimeHashtable);
            throw new ForksLibException("Internal error: 8b61158a-4f16-410f-acb3-3a890e247ed8");
        }
    }

    sealed class DateTimeEditor : DateTimeInput, IItemEditor
    {
        public DateTimeEditor()
        {
            // A new editor shows today's date.
            Value = DateTime.Today;
            Width = 130;
        }

        #region IItemEditor 成员

        public bool HasValue => true;

        public new object Value
        {
            get => base.Value;
            set
            {
                // Null leaves the current date unchanged.
                if (value != null)
                    base.Value = (DateTime)value;
            }
        }

        #endregion
    }

    sealed class DecimalEditor : System.Web.UI.WebControls.TextBox, IItemEditor
    {
        public DecimalEditor() { Width = 65; }

        #region IItemEditor 成员

        /// <summary>
        /// HasValue ignores whitespace-only text.
        /// </summary>
        public bool HasValue => Text.Trim().Length != 0;

        public object Value
        {
            // Empty text reads as null; other text is parsed with Decimal.Parse under the current
            // culture.
            get => Text.Length == 0 ? null : (object)Decimal.Parse(Text);
            set => Text = value == null ? "" : value.ToString();
        }

        #endregion
    }

    sealed class HashItem
    {
        public string Key;
        public object Value;

        public HashItem(string key, object value)
        {
            Key = key; Value = value;
        }

        /// <summary>
        /// Produces the "key:value" form that the list editors split at the first colon.
        /// </summary>
        public override string ToString() { return Key + ':' + Value; }

        public Type ValueType() { return Value.GetType(); }
    }
}
