/*
 * Returns the same control instance that was passed to the constructor on every call, whatever the
 * report.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    public class ControlBand:Band
    {
        Control mControl;

        public ControlBand(Control control){
            mControl = control;
        }

        internal override Control CreateControls(BillReport report)
        {
            return mControl;
        }
    }
}
