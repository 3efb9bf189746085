/*
 * Event data that carries one DFDataRow, fixed at construction and exposed read-only through Row
 * to handlers of browse-grid item events.
 */
using System;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    public class DFBrowseGridItemEventArgs : EventArgs
    {
        private readonly DFDataRow mRow;
        public DFBrowseGridItemEventArgs(DFDataRow row)
        {
            mRow = row;
        }

        public DFDataRow Row
        {
            get { return mRow; }
        }
    }
}
