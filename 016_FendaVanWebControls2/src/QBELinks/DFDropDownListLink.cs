/*
 * Adapts a DFDropDownList for query building, reading its value through the list's own conversion.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    internal class DFDropDownListLink : IQBELink {
        private readonly DFDropDownList _list;

        public DFDropDownListLink( DFDropDownList list ) {
            _list = list;
        }

        #region IQBELink 成员

        public Control Control {
            get { return _list; }
        }

        public bool IsEmpty {
            // A null or "" selected value counts as no input, so QueryContainer leaves the
            // parameter out.
            get { return string.IsNullOrEmpty( _list.SelectedValue ); }
        }

        public object Value {
            get { return _list.GetValueFromUI(); }
        }

        #endregion
    }
}
