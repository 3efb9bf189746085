using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{


    /// <summary>
    /// BrowseGrid中的列
    /// </summary>
    public sealed class DFBrowseGridDFTableAutoColumn : DFGridColumn
    {
        /// <summary>
        /// Constructor of DFBrowseGridDFTableAutoColumn
        /// </summary>
        public DFBrowseGridDFTableAutoColumn()
            : base()
        {

        }
    }
}
