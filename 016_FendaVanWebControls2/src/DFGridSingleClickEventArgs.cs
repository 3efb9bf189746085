/*
 * Event arguments that carry one arbitrary data object, set once in the constructor and read back
 * through Data.
 */
using System;

namespace FendaVan.WebControls2
{
    public class DFGridSingleClickEventArgs : EventArgs
    {
        private readonly object mData;

        public DFGridSingleClickEventArgs(object data)
        {
            mData = data;
        }

        public object Data { get { return mData; } }
    }
}
