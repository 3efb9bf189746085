/*
 * Event data that carries the untyped row object a grid column was rendering or acting on, exposed
 * read-only.
 */
using System;

namespace FendaVan.WebControls2
{
    public class DFGridItemEventArgs : EventArgs
    {
        private readonly object mRowData;

        public DFGridItemEventArgs(object rowData)
        {
            mRowData = rowData;
        }

        public object RowData
        {
            get { return mRowData; }
        }
    }
}
