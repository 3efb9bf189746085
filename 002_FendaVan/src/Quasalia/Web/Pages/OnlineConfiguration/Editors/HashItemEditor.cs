/*
 * Editor for one key/value entry of a hash setting: a key text box 65 wide, a colon, and a value
 * editor of type TEditor. The row has a value only when the trimmed key is non-empty and the value
 * editor also has a value. Reading builds a HashItem from the trimmed key. Writing requires a
 * HashItem; any other object throws InvalidCastException.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;

    internal sealed class HashItemEditor<TEditor> : HLayoutPanel, IItemEditor, IHashItemEditor where TEditor: Control, IItemEditor, new()
    {
        private readonly TextBox KeyInput;
        private readonly TEditor ValueInput;

        public HashItemEditor()
        {
            this.KeyInput = this.Add<TextBox>(new TextBox { Width = 65 });
            this.Add<LiteralControl>(new LiteralControl(":"));
            this.ValueInput = this.Add<TEditor>(new TEditor());
        }

        public bool HasValue
        {
            get
            {
                if (KeyInput.Text.Trim().Length == 0) return false;
                var ret = ValueInput.HasValue;
                return ret;
            }
        }

        public object Value
        {
            get
            {
                var key = KeyInput.Text.Trim();
                var value = ValueInput.Value;

                return new HashItem(key, value);
            }
            set
            {
                var item = (HashItem)value;

                KeyInput.Text = item.Key;
                ValueInput.Value = item.Value;
            }
        }
    }
}
