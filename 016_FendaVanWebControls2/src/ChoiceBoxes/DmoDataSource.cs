/*
 * Holds one read-only dialog identifier given at construction.
 */
namespace FendaVan.WebControls2.ChoiceBoxes
{
    internal sealed class DmoDataSource {
        public readonly string DmoDialogID;

        public DmoDataSource(string dmoDialogId) {
            DmoDialogID = dmoDialogId;
        }
    }
}
