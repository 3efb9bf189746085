/*
 * A modal touch keypad where text changes only through its buttons. Each button passes its label
 * to Press, which appends, deletes, clears or closes the dialog by setting DialogResult. Callers
 * set AllowDecimal and Result first, then read Result when ShowDialog returns true.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUASALIA.WinFormControl
{
    /// <summary>A touch keypad dialog: digits, point, "←" and "清空"; ShowDialog is true on OK with the text in Result.</summary>
    public class NumberPad : Form
    {
        /// <summary>
        /// ReadOnly blocks typing, so the text is built only by Press.
        /// </summary>
        private readonly TextBox _box = new TextBox { Dock = DockStyle.Top, Font = new Font("宋体", 20F), ReadOnly = true };

        public bool AllowDecimal { get; set; } = true;

        public string Result
        {
            get { return _box.Text; }
            set { _box.Text = value; }
        }

        public NumberPad()
        {
            Text = "输入";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(280, 390);
            var keys = new FlowLayoutPanel { Dock = DockStyle.Fill };
            foreach (var key in new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ".", "←", "清空", "取消", "确定" })
            {
                var btn = new Button { Text = key, Size = new Size(80, 60), Font = new Font("宋体", 15F) };
                btn.Click += (sender, e) => Press(key);
                keys.Controls.Add(btn);
            }
            Controls.Add(keys);
            // The box is added last, so it docks to the top first and the keys fill the rest.
            Controls.Add(_box);
        }

        /// <summary>Applies one key; a second point, or a point in Int mode, is ignored.</summary>
        public void Press(string key)
        {
            switch (key)
            {
                case "←":
                    // "←" on empty text does nothing.
                    if (Result.Length > 0) Result = Result.Substring(0, Result.Length - 1);
                    break;
                case "清空":
                    Result = string.Empty;
                    break;
                case "取消":
                    DialogResult = DialogResult.Cancel;
                    break;
                case "确定":
                    DialogResult = DialogResult.OK;
                    break;
                case ".":
                    // For example, "12.5" plus "." stays "12.5", and with AllowDecimal false "12"
                    // stays "12". Digit count and leading zeros are not limited.
                    if (AllowDecimal && !Result.Contains(".")) Result += key;
                    break;
                default:
                    Result += key;
                    break;
            }
        }

        public new bool? ShowDialog()
        {
            // Any result other than OK, such as closing the window or "取消", gives false; the
            // result is never null.
            return base.ShowDialog() == DialogResult.OK;
        }
    }
}
