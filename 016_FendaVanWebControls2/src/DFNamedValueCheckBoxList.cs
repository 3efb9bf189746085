/*
 * Shows a bit-flag value as a check box list whose items come from the named values of TID, and
 * writes the checked items back as one combined integer.
 */
namespace FendaVan.WebControls2 {
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class DFNamedValueCheckBoxList<TID> : CheckBoxList, IDFFieldEditor, IDFEditable, IDFSensitive {
        private IDFField mDFField;

        public DFNamedValueCheckBoxList(IDFField field) {
            mDFField = field;
            // Each dictionary key becomes an item value as text, so every item value parses back
            // to an integer later.
            foreach (KeyValuePair<short, string> pair in NamedValue<TID>.GetDictionary()) {
                Items.Add(new ListItem(pair.Value, pair.Key.ToString()));
            }
        }

        public void ApplyValueToUI(object value) {
            int num = 0;
            // The argument is the data object itself, and the field's value is read from it; null
            // counts as 0, which clears every box.
            object obj2 = mDFField.GetValue(value);
            if (obj2 != null) {
                num = Convert.ToInt32(obj2);
            }
            foreach (ListItem item in Items) {
                int num2 = Convert.ToInt32(item.Value);
                // An item is checked when it shares any bit with the stored value; for example, a
                // stored 5 with items 1, 2 and 4 checks 1 and 4.
                item.Selected = (num & num2) > 0;
            }
        }

        public void ApplyToUI(object dfObject) {
            this.ApplyValueToUI(dfObject);
        }

        public object GetValueFromUI() {
            int num = 0;
            foreach (ListItem item in Items) {
                if (item.Selected) {
                    int num2 = Convert.ToInt32(item.Value);
                    // Checked item values are OR-ed together, so checking 1 and 4 yields 5; with
                    // nothing checked the result is 0, never null.
                    num |= num2;
                }
            }
            return num;
        }

        public void GetFromUI(object dfObject) {
            mDFField.ValidateAndSet(dfObject, this.GetValueFromUI());
        }

        public void ValidInput() {
            DFField.ValidAndConvert(this.GetValueFromUI());
        }

        /// <summary>
        /// Maps to Enabled, so setting read-only disables the whole list.
        /// </summary>
        public bool Readonly {
            get {
                return !base.Enabled;
            }
            set {
                base.Enabled = !value;
            }
        }

        public IDFField DFField {
            get {
                return mDFField;
            }
            set {
                mDFField = value;
            }
        }
    }
}
