/*
 * Hidden field exposed through the IValuedControl interface.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.ChoiceBoxes
{
    internal sealed class HiddenFieldValuedControl : HiddenField, IValuedControl { }
}
