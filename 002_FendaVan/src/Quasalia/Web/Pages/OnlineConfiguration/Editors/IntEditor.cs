/*
 * Text-box editor for an int setting, 65 wide. An empty text reads as null, and other text is
 * parsed with int.Parse in the current culture. Writing null clears the box.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;

    internal sealed class IntEditor : TextBox, IItemEditor
    {
        public IntEditor()
        {
            Width = 65;
        }

        public bool HasValue
        {
            get
            {
                return Text.Trim().Length != 0;
            }
        }

        public object Value
        {
            get
            {
                return Text.Length == 0 ? (object)null : int.Parse(Text);
            }
            set
            {
                Text = (value == null ? "" : value.ToString());
            }
        }
    }
}
