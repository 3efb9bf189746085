/*
 * Text-box editor for a string setting, 200 wide. HasValue is always true, so an empty box counts
 * as a value. Writing null clears the box; a non-string value throws InvalidCastException.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;

    internal sealed class StringEditor : TextBox, IItemEditor
    {
        public StringEditor()
        {
            Width = 200;
        }

        public bool HasValue
        {
            get
            {
                return true;
            }
        }

        public object Value
        {
            get
            {
                return Text;
            }
            set
            {
                Text = (string)value ?? "";
            }
        }
    }
}
