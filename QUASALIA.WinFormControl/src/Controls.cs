using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUASALIA.WinFormControl
{
    /// <summary>A station's entry form: the launcher opens the one whose RoleName is the user's role.</summary>
    public interface IAfterLogin
    {
        string RoleName { get; }

        Form Generate();
    }

    /// <summary>The stations' grid (a plain DataGridView).</summary>
    public class UDataGridView : DataGridView
    {
    }

    /// <summary>Tab control of the touch screens; FromRightFlow lays the tabs out from the right.</summary>
    public class UTabControl : TabControl
    {
        public bool FromRightFlow
        {
            get { return RightToLeftLayout; }
            set
            {
                RightToLeft = value ? RightToLeft.Yes : RightToLeft.No;
                RightToLeftLayout = value;
            }
        }
    }

    public static class UMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }
    }

    public enum DateTimeType
    {
        Date,
        DateTime,
        中文
    }

    /// <summary>A date shown as text; a click opens a calendar (and a time box for DateTime) to change it.</summary>
    public class UDatePicker : Label
    {
        private DateTime? _date;
        private DateTimeType _type;

        public DateTime? Date
        {
            get { return _date; }
            set
            {
                _date = value;
                Text = value == null ? string.Empty : value.Value.ToString(Format);
            }
        }

        public DateTimeType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                Date = _date;
            }
        }

        private string Format
        {
            get { return _type == DateTimeType.DateTime ? "yyyy/MM/dd HH:mm:ss" : _type == DateTimeType.中文 ? "yyyy年MM月dd日" : "yyyy/MM/dd"; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var picker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom,
                CustomFormat = Format,
                Value = _date ?? DateTime.Now,
                Dock = DockStyle.Top,
                Font = Font
            };
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Height = 50, Font = Font };
            using (var dialog = new Form { Text = "选择日期", ClientSize = new Size(320, 110), StartPosition = FormStartPosition.CenterParent, AcceptButton = ok })
            {
                dialog.Controls.Add(picker);
                dialog.Controls.Add(ok);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Date = _type == DateTimeType.DateTime ? picker.Value : picker.Value.Date;
                }
            }
        }
    }

    /// <summary>A text box that opens the number pad when touched; Int takes whole numbers only.</summary>
    public class UTextBoxWithPad : TextBox
    {
        public enum TextBoxType
        {
            Number,
            Int
        }

        public TextBoxType Type { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var pad = new NumberPad { AllowDecimal = Type == TextBoxType.Number, Result = Text })
            {
                if (pad.ShowDialog() == true)
                {
                    Text = pad.Result;
                }
            }
        }
    }
}
