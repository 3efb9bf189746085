/*
 * Binds TimeInput to a data field: the field value goes in as a nullable DateTime, and the box's
 * parsed Value goes back out through the field. Read-only disables the box and renders the field's
 * display string in place of the input.
 */
namespace FendaVan.WebControls2 {
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using System;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;


    public class DFTimeInput : TimeInput, IDFFieldEditor, IDFEditable, IDFSensitive {
        protected IDFField mDFField;

        public DFTimeInput() {
        }

        public DFTimeInput(IDFField field) {
            // DFField can also be assigned later, but its getter fails while it is unset.
            this.DFField = field;
        }

        public bool Readonly {
            get {
                return !base.Enabled;
            }
            set {
                base.Enabled = !value;
            }
        }

        protected override void Render(HtmlTextWriter writer) {
            // Read-only mode writes the display string, or a non-breaking space when there is no
            // value, so the spot is not left blank.
            if (Readonly) {
                if (Value != null)
                    writer.Write(HttpUtility.HtmlEncode(DFField.ValueToDisplayString(Value)));
                else
                    writer.Write("&nbsp;");
            } else {
                base.Render(writer);
            }
        }


        private void SetValue(object val) {
            // Any value that is not a DateTime becomes null, which clears the box.
            this.Value = val as DateTime?;
        }

        void IDFFieldEditor.ApplyValueToUI(object val) {
            SetValue(val);
        }

        public object GetValueFromUI() {
            return this.Value;
        }

        /// <summary>
        /// Explicit interface members can be reached only through IDFEditable or IDFFieldEditor
        /// references.
        /// </summary>
        void IDFEditable.GetFromUI(object dfObject) {
            this.DFField.ValidateAndSet(dfObject, this.Value);
        }

        void IDFEditable.ApplyToUI(object dfObject) {
            SetValue(DFField.GetValue(dfObject));
        }

        void IDFEditable.ValidInput() {
            this.DFField.ValidAndConvert(this.Value);
        }

        public IDFField DFField {
            get {
                // Checked on every read, so any call made before assignment fails at once.
                PCheck.IsNotNull(this.mDFField, "DFField");
                return this.mDFField;
            }
            set {
                this.mDFField = value;
            }
        }
    }
}
