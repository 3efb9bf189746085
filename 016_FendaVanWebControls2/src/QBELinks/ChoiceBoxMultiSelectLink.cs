/*
 * Supplies the selected values of a ChoiceBox as one query value. Each selected string is passed
 * through a translate function, and the results are kept without duplicates.
 */
using System;
using System.Collections;

using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    public class ChoiceBoxMultiSelectLink : ChoiceBoxLinkBase,IQBELink {
        readonly Func<string,object> mTranslateFunc;

        /// <summary>
        /// Uses the identity function, so the values stay as the raw strings.
        /// </summary>
        public ChoiceBoxMultiSelectLink( ChoiceBox choiceBox ):this(choiceBox,x => x){
        }

        public ChoiceBoxMultiSelectLink( ChoiceBox choiceBox,Func<string,object> translateFunc ):base(choiceBox) {
            mTranslateFunc = translateFunc;
        }

        #region IQBELink 成员

        public object Value {
            get {
                ArrayList list = new ArrayList();
                // Duplicates are dropped after translation, keeping the first-seen order.
                // Selections "a", "b", "a" give ["a", "b"].
                foreach( string str in mChoiceBox.GetValues() ) {
                    object val = mTranslateFunc( str );
                    if( !list.Contains(val) )
                        list.Add( val );
                }
                return list;
            }
        }

        #endregion
    }
}
