/*
 * Edits a fraction as a percentage in a text box: values from the bound field are shown multiplied
 * by 100, and text read back is divided by 100. The raw value is also kept in ViewState, so the
 * read-only view can show the field's own display string. A nested link exposes the box to
 * query-by-example code.
 */
namespace FendaVan.WebControls2 {
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using System;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class DFPercentageInput : TextBox, IDFFieldEditor, IDFEditable, IDFSensitive, IQBEInput {
        public DFPercentageInput() {
            // 0x2d is 45 pixels.
            base.Width = Unit.Pixel(0x2d);
        }

        public void ApplyValueToUI(object value) {
            // The raw value is saved before the text is formatted, because the read-only Render
            // uses it.
            this.Value = value;
            if (value == null) {
                this.Text = string.Empty;
            } else {
                // For example, 0.125 becomes the decimal 12.500, which is then formatted as Money.
                Money<decimal> money = Convert.ToDecimal(value) * 100M;
                this.Text = money.ToString();
            }
        }

        public void ApplyToUI(object dfObject) {
            this.ApplyValueToUI(this.DFField.GetValue(dfObject));
        }

        public object GetValueFromUI() {
            // The field validates and converts the text first, and a non-null result is divided by
            // 100; typing 12.5 returns 0.125.
            object x = this.DFField.ValidAndConvert(this.Text);
            if (x != null) {
                return (Convert.ToDecimal(x) / 100M);
            }
            return null;
        }

        public void GetFromUI(object dfObject) {
            // A read-only box leaves the object untouched.
            if (!this.Readonly) {
                this.DFField.ValidateAndSet(dfObject, this.GetValueFromUI());
            }
        }

        public void ValidInput() {
            this.DFField.ValidAndConvert(this.Text);
        }

        public IQBELink CreateDefaultLink() {
            return new Link(this);
        }

        public bool Readonly {
            get {
                return !base.Enabled;
            }
            set {
                base.Enabled = !value;
            }
        }

        private IDFField mDFField;
        public IDFField DFField {
            get => mDFField;
            set => mDFField = value;
        }

        private object Value {
            get {
                return base.ViewState["Value"];
            }
            set {
                base.ViewState["Value"] = value;
            }
        }

        protected override void Render(HtmlTextWriter writer) {
            // Read-only mode shows the stored raw value through the field's display string, not
            // the text box contents, inside a span that keeps the client id.
            if (this.Readonly) {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                string str = this.DFField.ValueToDisplayString(this.Value);
                writer.Write(HttpUtility.HtmlEncode(str));
                writer.RenderEndTag();
            } else {
                base.Render(writer);
            }
        }
        private class Link : IQBELink {
            private DFPercentageInput mInput;

            public Link(DFPercentageInput input) {
                this.mInput = input;
            }

            public Control Control {
                get {
                    return this.mInput;
                }
            }

            public bool IsEmpty {
                get {
                    // Only an empty Text counts as empty; whitespace does not.
                    return string.IsNullOrEmpty(this.mInput.Text);
                }
            }

            public object Value {
                get {
                    return this.mInput.GetValueFromUI();
                }
            }
        }
    }
}
