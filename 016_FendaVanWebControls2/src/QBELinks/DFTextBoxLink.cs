/*
 * Binds a DFTextBox to a query parameter, converting its text through the box's bound field.
 */
using System;
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    internal sealed class DFTextBoxLink : IQBELink {
        readonly DFTextBox mTextBox;

        public DFTextBoxLink( DFTextBox txtBox ) {
            mTextBox = txtBox;
        }

        public Control Control {
            get { return mTextBox; }
        }

        public bool IsEmpty {
            get {
                string text = mTextBox.Text;
                // Text made only of spaces counts as empty, so "  " adds no parameter. The length
                // test comes first and skips the trim for "".
                return text.Length == 0 || text.Trim().Length==0;
            }
        }

        public object Value {
            // The untrimmed text is passed to the field for validation and conversion.
            get { return mTextBox.DFField.ValidAndConvert( mTextBox.Text ); }
        }
    }
}
