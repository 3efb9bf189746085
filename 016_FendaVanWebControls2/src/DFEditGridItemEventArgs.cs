/*
 * Event data that holds an untyped object, passed in as row and returned unchanged through
 * DmoObject.
 */
using System;

namespace FendaVan.WebControls2
{
    public class DFEditGridItemEventArgs : EventArgs
    {
        private readonly object mDmoObject;
        public DFEditGridItemEventArgs(object row)
        {
            mDmoObject = row;
        }

        public object DmoObject
        {
            get { return mDmoObject; }
        }
    }
}
