/*
 * Binds a NamedValueInput to a query parameter. It gives a single value or a list, depending on
 * whether multi-selection is on.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Collections;

namespace FendaVan.WebControls2.QBELinks {
    sealed class NamedValueInputLink<T>:IQBELink {
        readonly NamedValueInput<T> mInput;

        public NamedValueInputLink( NamedValueInput<T> input ) {
            mInput = input;
        }

        #region IQBELink 成员

        public Control Control {
            get { return mInput; }
        }

        public bool IsEmpty {
            get { return mInput.IsEmpty; }
        }

        public object Value {
            get {
                // With multi-selection on, GetValues is cast through object to IList. The cast
                // fails at run time if that result is not an IList.
                if( mInput.EnableMultiSelection )
                    return (IList)(object)mInput.GetValues();
                else
                    return mInput.Value;
            }
        }

        #endregion
    }
}
