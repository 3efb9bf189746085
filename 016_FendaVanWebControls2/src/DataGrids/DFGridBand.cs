/*
 * Base class for the bands of a DFGridBase: a band must be a direct child of the grid because Grid
 * casts Parent, and it reads the grid's column list through InterColumns and reports its row count
 * through Rows.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2.DataGrids
{
    abstract class DFGridBand : Control
    {
        protected DFGridBase Grid
        {
            get
            {
                return (DFGridBase)Parent;
            }
        }

        protected System.Collections.Generic.IList<DFGridColumn> InterColumns
        {
            get
            {
                return Grid.InterColumns;
            }
        }

        public abstract int Rows
        {
            get;
        }
    }
}
