/*
 * Combines the child links of an extended-property query panel into one condition. Each non-empty
 * child becomes a match on the field named by its key, and all matches are joined with And.
 */
using System.Collections.Generic;

using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System.Web.UI;

namespace FendaVan.WebControls2.QBELinks {
    sealed class DFExtPropertyQueryPanelLink<T>:IQBELink where T:class {
        readonly DFExtPropertyQueryPanel<T> mEditor;
        readonly IDictionary<string,IQBELink> mLinks;

        public DFExtPropertyQueryPanelLink( DFExtPropertyQueryPanel<T> editor, IDictionary<string,IQBELink> links ) {
            mEditor = editor;
            mLinks = links;
        }

        #region IQBELink 成员

        public  Control Control {
            get { return mEditor; }
        }

        public bool IsEmpty {
            get {
                // The panel is empty only when every child is empty. With no children at all it is
                // empty too.
                foreach( KeyValuePair<string,IQBELink> pair in mLinks )
                    if( !pair.Value.IsEmpty )
                        return false;
                return true;
            }
        }

        public object Value {
            get {
                // Field metadata comes from T, so every key in mLinks must be a field name in
                // info.Fields.
                DmoInfo info = DmoInfo.Get( typeof( T ) );
                List<IDQExpression> expressions = new List<IDQExpression>();
                foreach( KeyValuePair<string,IQBELink> pair in mLinks ) {
                    if( !pair.Value.IsEmpty ) {
                        // String fields match by containment: child value "ab" becomes the pattern
                        // "%ab%". Fields of any other type must be equal to the value.
                        if( info.Fields[pair.Key].FieldType==typeof(string) )
                            expressions.Add(DQCondition.Like(DQExpression.Field(pair.Key),"%"+pair.Value.Value+"%",false));
                        else
                            expressions.Add(DQCondition.EQ(DQExpression.Field(pair.Key),DQExpression.Value(pair.Value.Value)));
                        
                    }
                }
                // All collected conditions are joined with And.
                return DQCondition.And( expressions );
            }
        }

        #endregion
    }
}
