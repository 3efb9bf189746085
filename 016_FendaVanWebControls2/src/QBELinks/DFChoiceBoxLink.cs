/*
 * Turns a DFChoiceBox into a query value converted to the type of its bound field.
 */
using System;

using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebControls2.QBELinks {
    sealed class DFChoiceBoxLink : ChoiceBoxLinkBase,IQBELink {
        readonly DFChoiceBox mChoiceBox;

        public DFChoiceBoxLink( DFChoiceBox choiceBox ):base(choiceBox) {
            mChoiceBox = choiceBox;
        }

        #region IQBELink 成员

        public object Value {
            get {
                // When free text is allowed, the typed display text is converted to the field
                // type, and empty text means no value. Otherwise the selected Value goes through
                // the field's validation.
                if( !mChoiceBox.SelectionOnly ) {
                    if( string.IsNullOrEmpty(mChoiceBox.DisplayValue) )
                        return null;
                    else
                        return Forks.Utils.Converter.ChangeType( mChoiceBox.DisplayValue,mChoiceBox.DFField.FieldType );
                } else
                    return mChoiceBox.DFField.ValidAndConvert( mChoiceBox.Value );
            }
        }

        #endregion
    }
}
