/*
 * An abstract base that holds a ChoiceBox and supplies Control and IsEmpty for derived link
 * classes. IsEmpty is passed straight to ChoiceBox.IsEmpty. It declares no interface itself.
 */
using System.Web.UI;
namespace FendaVan.WebControls2.QBELinks
{
    public abstract class ChoiceBoxLinkBase
    {
        /// <summary>
        /// Set only in the constructor; protected so derived classes can read the box.
        /// </summary>
        protected readonly ChoiceBox mChoiceBox;

        public ChoiceBoxLinkBase(ChoiceBox choiceBox)
        {
            mChoiceBox = choiceBox;
        }

        public Control Control
        {
            get
            {
                return mChoiceBox;
            }
        }


        public bool IsEmpty
        {
            get
            {
                return mChoiceBox.IsEmpty;
            }
        }
    }
}
