/*
 * Provides a text box that holds a fraction as a percentage and renders a percent sign after it,
 * plus a variant bound to a data field. Value converts between the text and the fraction in both
 * directions. The bound variant fills Value from the field and writes Value back to it.
 */
using System;
using System.Linq;

using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

using Forks.Utils;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 百分数输入控件
    /// </summary>
    /// <remarks>未检查输入数据规范性</remarks>
    public class PercentInput : TextBox, ILayoutable {
        public PercentInput() {
            Width = Unit.Pixel(45);
        }

        public bool Readonly {
            get {
                return !Enabled;
            }
            set {
                this.Enabled = !value;
            }
        }

        /// <summary>
        /// 获取或设置控件的值
        /// </summary>
        public decimal? Value {
            get {
                try {
                    // Text is parsed with the current culture and divided by 100, so "12.5" gives
                    // 0.125; null, unparsable or out-of-range text gives null instead of throwing.
                    return Decimal.Parse(this.Text) / 100;
                } catch (ArgumentNullException) {
                    return null;
                } catch (FormatException) {
                    return null;
                } catch (OverflowException) {
                    return null;
                }
            }
            set {
                if (value == null) {
                    this.Text = "";
                    return;
                }

                // Scaling keeps the decimal's scale, and trailing zeros are trimmed only when a
                // '.' is present: 0.5 becomes "50.0", then "50.", then "50", and 0.125 becomes
                // "12.500", then "12.5".
                string text = (value * 100).ToString();
                if (text.Contains(".") && text[text.Length - 1] == '0') {
                    //去掉尾部的0
                    text = text.TrimEnd(new char[] { '0' });
                    text = text.TrimEnd(new char[] { '.' });
                }


                this.Text = text;
            }
        }

        Unit ILayoutable.PreferWidth {
            get {
                if (Readonly)
                    return Unit.Empty;

                if (Width.Type == UnitType.Pixel) {
                    // Adds 20 pixels to a pixel width, so 45 gives 65; read-only mode or a
                    // non-pixel width gives Unit.Empty.
                    return Unit.Pixel(Convert.ToInt32(Width.Value) + 20);
                }
                return Unit.Empty;
            }
        }

        protected override void Render(HtmlTextWriter writer) {
            // Read-only mode writes the raw text and adds '%' only when the text parses; otherwise
            // '%' always follows the box.
            if (Readonly) {
                writer.Write(HttpUtility.HtmlEncode(this.Text));
                if (Value != null)
                    writer.Write('%');
            } else {
                base.Render(writer);
                writer.Write('%');
            }
        }
    }

    /// <summary>
    /// 与DFInfo绑定的百分数输入控件
    /// </summary>
    public class DFPercentInput : PercentInput, IDFFieldEditor {
        /// <summary>
        /// The DFField getter fails while this field is unset.
        /// </summary>
        protected IDFField mDFField;
        public IDFField DFField {
            get {
                PCheck.IsNotNull(mDFField, "DFField没有初始化");
                return mDFField;
            }
            set { mDFField = value; }
        }

        #region IDFFielaEditor成员
        public void ApplyToUI(object dfObject) {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject) {
            // A read-only control skips the write-back.
            if (((IDFFieldEditor)this).Readonly)
                return;

            DFField.ValidateAndSet(dfObject, Value);
        }

        public void ValidInput() {
            DFField.ValidAndConvert(this.Value);
        }

        /// <summary>
        /// Accepts null, decimal or IMoney (using its Value); any other type fails through
        /// PCheck.Fail.
        /// </summary>
        private void ApplyValueToUI(object value) {
            if (value == null)
                this.Value = null;
            else if (value is decimal)
                this.Value = (decimal)value;
            else if (value is IMoney)
                this.Value = ((IMoney)value).Value;
            else
                PCheck.Fail("DFPercentInput绑定必须是decimal或者Money类型");
        }
        void IDFFieldEditor.ApplyValueToUI(object value) {
            ApplyValueToUI(value);
        }

        public object GetValueFromUI() {
            // Converts the parsed fraction, so unparsable text reaches the field as null.
            return this.DFField.ValidAndConvert(this.Value);
        }
        #endregion
    }
}
