/*
 * Builds a choice box from three child controls: hidden fields named Code and CodeArgument, which
 * keep values across postbacks, and a visible text box named Name.
 */
using FendaVan.WebControls2.ChoiceBoxes;

namespace FendaVan.WebControls2.Mobile {
    public class MobileChoiceBox : AggregateControl {
        private IValuedControl mCodeInput;
        private IValuedControl mNameInput;
        private IValuedControl mCodeArgumentInput;


        protected override void CreateChildControls() {
            mCodeInput = this.ECreateChildControl<HiddenFieldValuedControl>("Code");
            mCodeArgumentInput = this.ECreateChildControl<HiddenFieldValuedControl>("CodeArgument");
            mNameInput = this.ECreateChildControl<TextBoxValuedControl>("Name");
        }
    }
}
