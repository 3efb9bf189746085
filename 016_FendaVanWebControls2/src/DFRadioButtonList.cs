/*
 * Edits a bound option value as a horizontal radio list, matching items by their value text; in
 * read-only mode it prints only the selected item's text.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 继承自Radio，提供数据表中OptionList数据类型对应的web控件
    /// </summary>
    public class DFRadioButtonList : RadioButtonList, IDFFieldEditor {
        public DFRadioButtonList() {
            RepeatLayout = RepeatLayout.Flow;
            RepeatDirection = RepeatDirection.Horizontal;
        }

        public void ApplyValueToUI(object value) {
            // Null formats to an empty string, so no item is selected unless one has an empty
            // value; a value of 3 selects the item whose value is "3".
            string textVal = string.Format("{0}", value);
            foreach (ListItem item in Items) {
                item.Selected = item.Value == textVal;
            }
        }

        public object GetValueFromUI() {
            // Converts the selected value string through the field; when nothing is selected,
            // SelectedValue is an empty string.
            return DFField.ValidAndConvert(SelectedValue);
        }
        /// <summary>
        /// Affects only rendering: the list stays enabled, and GetFromUI still writes back.
        /// </summary>
        private bool mReadonly;
        public bool Readonly {
            get => mReadonly;
            set => mReadonly = value;
        }


        public void ApplyToUI(object dfObject) {
            this.ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject) {
            DFField.ValidateAndSet(dfObject, GetValueFromUI());
        }

        /// <summary>
        /// The result is discarded; the call is there for the checks inside ValidAndConvert.
        /// </summary>
        public void ValidInput() {
            GetValueFromUI();
        }
        private IDFField mDFField;
        public IDFField DFField {
            get => mDFField;
            set => mDFField = value;
        }


        protected override void Render(HtmlTextWriter writer) {
            if (Readonly) {
                // Writes the encoded text of the selected item, or nothing when no item is
                // selected.
                writer.WriteEncodedText(this.SelectedText);
                return;
            }
            base.Render(writer);
        }

        public string SelectedText {
            get {
                return this.SelectedItem != null ? this.SelectedItem.Text : "";
            }
        }
    }
}
