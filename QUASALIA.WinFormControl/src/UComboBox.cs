using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BO.BO.BaseInfo;
using BO.Utils;

namespace QUASALIA.WinFormControl
{
    /// <summary>
    /// A type-ahead box over a server lookup list: typing asks the list method (path below the Rpcs
    /// root, e.g. "BaseInfoRpc/GetCarList") for (input, CodeArgs, Range) and offers the WordPairs; the
    /// chosen pair gives Value (its ID) and DisplayValue (its name). EnableTopItem puts an empty entry
    /// first, so a choice can be taken back.
    /// </summary>
    public class UComboBox : ComboBox
    {
        private string _path;

        public bool EnableTopItem { get; set; }

        public string CodeArgs { get; set; }

        public int Range { get; set; } = 10;

        public UComboBox()
        {
            DisplayMember = "DisplayName";
        }

        public void Init(string rpcPath)
        {
            _path = rpcPath;
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Value); }
        }

        public string Value
        {
            get { return (SelectedItem as WordPair)?.PhyName; }
        }

        public string DisplayValue
        {
            get { return (SelectedItem as WordPair)?.DisplayName; }
        }

        public long? LongValue
        {
            get { return IsEmpty ? (long?)null : long.Parse(Value); }
        }

        /// <summary>Shows a known entry without asking the server.</summary>
        public void Fill(string display, string value)
        {
            SetItems(new List<WordPair> { new WordPair { DisplayName = display, PhyName = value } });
            SelectedIndex = Items.Count - 1;
        }

        public void Clear()
        {
            Items.Clear();
            Text = string.Empty;
        }

        protected override void OnDropDown(EventArgs e)
        {
            Query(IsEmpty ? Text : null);
            base.OnDropDown(e);
        }

        protected override void OnTextUpdate(EventArgs e)
        {
            base.OnTextUpdate(e);
            var input = Text;
            Query(input);
            Text = input;
            SelectionStart = input.Length;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, (Items[e.Index] as WordPair)?.DisplayName, Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        private void Query(string input)
        {
            if (_path != null)
                SetItems(BaseInfoRpcUtil.GetWordPairs(_path, input, CodeArgs, Range));
        }

        private void SetItems(List<WordPair> pairs)
        {
            Items.Clear();
            if (EnableTopItem)
                Items.Add(new WordPair());
            foreach (var pair in pairs)
                Items.Add(pair);
        }
    }
}
