/*
 * A query link that carries a fixed value and has no control.
 */
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public class ValueQBELink : IQBELink
    {
        /// <summary>
        /// Defaults to false, so the value is included in the parameters unless IsEmpty is set.
        /// </summary>
        private bool mIsEmpty;
        private readonly object mValue;

        public ValueQBELink(object val)
        {
            mValue = val;
        }

        #region IQBELink 成员

        public Control Control
        {
            // There is no control: the value comes from the constructor, not from user input.
            get { return null; }
        }

        public bool IsEmpty
        {
            get { return mIsEmpty; }
            set { mIsEmpty = value; }
        }

        public object Value
        {
            get { return mValue; }
        }

        #endregion
    }
}
