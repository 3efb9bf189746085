/*
 * Table cell that holds one field editor as its child control and forwards ApplyToUI and GetFromUI
 * for a row object to that editor.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.DataGrids
{
    internal sealed class DFEditGridDataCell : HtmlTableCell
    {
        private readonly IDFFieldEditor mEditor;

        public DFEditGridDataCell(IDFFieldEditor col)
        {
            mEditor = col;
            // The editor must also be a Control, or the cast throws.
            Controls.Add((Control)col);
        }

        public void ApplyToUI(object obj)
        {
            mEditor.ApplyToUI(obj);
        }

        public void GetFromUI(object obj)
        {
            mEditor.GetFromUI(obj);
        }

        public IDFFieldEditor Editor
        {
            get
            {
                return mEditor;
            }
        }
    }
}
