/*
 * Event data that exposes a pager Control, fixed at construction, to handlers through the Pager
 * property.
 */
using System;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public class DFGridPagerCreatingEventArgs : EventArgs
    {
        private readonly Control mPager;

        public DFGridPagerCreatingEventArgs(Control pager)
        {
            mPager = pager;
        }

        public Control Pager
        {
            get { return mPager; }
        }
    }
}
