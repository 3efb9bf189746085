/*
 * A dialog that shows the scale settings of WeightContext.Config in five inputs and falls back to
 * defaults where a setting is unset. Saving copies every input into the shared config object,
 * calls WeightContext.Save, and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ButcherWeight
{
    /// <summary>
    /// Scale settings of the weighbridge (WeightContext.Config): model, serial port (a COM name or a
    /// device path), baud rate, data bits and display format.
    /// </summary>
    public class WeightConfig : Form
    {
        private readonly ComboBox _weight = Box(false, "IND560", "Xk3124", "Xk3190A9", "Xk3190D10");
        /// <summary>
        /// Only the port box is editable, so a port missing from the list, such as a device path,
        /// can be typed in.
        /// </summary>
        private readonly ComboBox _com = Box(true, "COM1", "COM2", "COM3", "COM4", "COM5");
        private readonly ComboBox _rate = Box(false, "4800", "7200", "9600");
        private readonly ComboBox _bit = Box(false, "5", "6", "7", "8");
        private readonly TextBox _format = new TextBox { Width = 200 };

        public WeightConfig()
        {
            Text = "称设置";
            Font = new Font("宋体", 12F);
            ClientSize = new Size(360, 330);
            StartPosition = FormStartPosition.CenterParent;
            var config = WeightContext.Config;
            // Unset values show the defaults Xk3190D10, COM1, 9600, 8 and 0.00.
            _weight.Text = config.WeightSet ?? "Xk3190D10";
            _com.Text = config.ComSet ?? "COM1";
            _rate.Text = (config.RateSet ?? 9600).ToString();
            _bit.Text = (config.BitSet ?? 8).ToString();
            _format.Text = config.Format ?? "0.00";
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10) };
            var rows = new[] { "称型号：", "端口号：", "波特率：", "数据位：", "显示格式：" };
            var inputs = new Control[] { _weight, _com, _rate, _bit, _format };
            // Each caption goes in column 0 and its input in column 1 of the same row; the two
            // buttons take the row after the last input.
            for (var i = 0; i < rows.Length; i++)
            {
                table.Controls.Add(new Label { Text = rows[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(inputs[i], 1, i);
            }
            var save = new Button { Text = "保存", Size = new Size(100, 45) };
            save.Click += Save_Click;
            var close = new Button { Text = "关闭", Size = new Size(100, 45) };
            close.Click += (sender, e) => Close();
            table.Controls.Add(save, 0, rows.Length);
            table.Controls.Add(close, 1, rows.Length);
            Controls.Add(table);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            var config = WeightContext.Config;
            config.WeightSet = _weight.Text;
            // Only the port is trimmed, because it alone is free text.
            config.ComSet = _com.Text.Trim();
            // The rate and data bits come from fixed numeric lists and are parsed into the
            // nullable integer settings.
            config.RateSet = int.Parse(_rate.Text);
            config.BitSet = int.Parse(_bit.Text);
            config.Format = _format.Text;
            // Persists the config after it has been changed in place; the dialog then reports OK
            // to its caller.
            WeightContext.Save();
            MessageBox.Show("保存成功！");
            DialogResult = DialogResult.OK;
        }

        private static ComboBox Box(bool editable, params string[] items)
        {
            // Editable boxes accept typed text; the others allow only the listed items.
            var box = new ComboBox { Width = 200, DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList };
            box.Items.AddRange(items);
            return box;
        }
    }
}
