/*
 * Binds a NamedValueCheckBoxGroup to a query parameter.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    sealed class NamedValueCheckBoxGroupLink<TID>:IQBELink {
        readonly NamedValueCheckBoxGroup<TID> mInput;

        public NamedValueCheckBoxGroupLink( NamedValueCheckBoxGroup<TID> input ) {
            mInput = input;
        }

        #region IQBELink 成员

        public System.Web.UI.Control Control {
            get { return mInput; }
        }

        public bool IsEmpty {
            // The group counts as empty only when there is no Mask and every box is checked. In
            // that case QueryContainer.BuildParameters adds no parameter for it.
            get { return mInput.Mask == null && mInput.AllChecked; }
        }

        public object Value {
            get { return mInput.Value; }
        }

        #endregion
    }
    
}
