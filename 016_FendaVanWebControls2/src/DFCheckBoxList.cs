/*
 * Check-box list that stores a data-form field's value as one space-separated string of the
 * selected item values. ApplyValueToUI splits that string to tick items, and GetValueFromUI joins
 * the ticked values back. DFField must be set before any read or write, because every path calls
 * through it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public class DFCheckBoxList : CheckBoxList, IDFFieldEditor, IDFEditable, IDFSensitive
    {
        public DFCheckBoxList()
        {
            this.RepeatDirection = System.Web.UI.WebControls.RepeatDirection.Horizontal;
        }

        #region IDFFieldEditor 成员

        public void ApplyValueToUI(object dfObject)
        {
            // A null field value becomes empty, which clears every item. Splitting drops empty
            // entries, so "a  b" gives a and b. Matching with Array.IndexOf is exact and
            // case-sensitive.
            object value = mDFField.GetValue(dfObject) ?? string.Empty;
            string[] svalues = value.ToString().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in this.Items.OfType<ListItem>())
            {
                item.Selected = Array.IndexOf(svalues, item.Value) >= 0;
            }
        }

        public object GetValueFromUI()
        {
            // Joins the selected values in item order with single spaces. Items A, B and C with A
            // and C ticked give "A C"; no ticks give an empty string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool first = true;
            foreach (var item in this.Items.OfType<ListItem>())
            {
                if (item.Selected)
                {
                    if (first) first = false; else sb.Append(" ");
                    sb.Append(item.Value);
                }
            }
            return sb.ToString();
        }
        #endregion
        #region IDFEditable 成员

        /// <summary>
        /// Maps onto Enabled inverted, so a read-only list renders disabled.
        /// </summary>
        public bool Readonly
        {
            get
            {
                return !this.Enabled;
            }
            set
            {
                this.Enabled = !value;
            }
        }
        #endregion
        #region IDFData 成员

        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(dfObject);
        }

        public void GetFromUI(object dfObject)
        {
            mDFField.ValidateAndSet(dfObject, this.GetValueFromUI());
        }
        #endregion
        #region IDFSensitive 成员

        /// <summary>
        /// Runs ValidAndConvert on the current selection without writing it to any object, unlike
        /// GetFromUI.
        /// </summary>
        public void ValidInput()
        {
            this.DFField.ValidAndConvert(this.GetValueFromUI());
        }

        #endregion

        #region IDFFieldEditor 成员
        private IDFField mDFField;
        public IDFField DFField
        {
            get
            {
                return mDFField;
            }
            set
            {
                mDFField = value;
            }
        }

        #endregion
    }

}
