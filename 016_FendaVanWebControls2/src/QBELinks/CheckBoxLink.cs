/*
 * An IQBELink adapter over a CheckBox. It exposes the box itself as the link's Control and reports
 * empty while the box is unchecked. Value returns Checked as a boxed bool, so an unchecked box is
 * both empty and false.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.QBELinks
{
    sealed internal class CheckBoxLink : IQBELink
    {
        private readonly CheckBox mCheckBox;

        public CheckBoxLink(CheckBox chk)
        {
            mCheckBox = chk;
        }

        public Control Control
        {
            get
            {
                return mCheckBox;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return (!mCheckBox.Checked);
            }
        }
        public object Value
        {
            get
            {
                return mCheckBox.Checked;
            }
        }
    }
}
