/*
 * Binds any IValuedInput<T> to a query parameter. A null value means no input.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    sealed class ValuedInputLink<T>:IQBELink {
        readonly IValuedInput<T> mControl;

        public ValuedInputLink( IValuedInput<T>  control ) {
            mControl = control;
        }

        #region IQBELink 成员

        public Control Control {
            // Uses as, so an input that is not a Control gives null here.
            get { return mControl as Control; }
        }

        public bool IsEmpty {
            get { return mControl.Value == null; }
        }

        public object Value {
            get { return mControl.Value; }
        }

        #endregion
    }
}
