/*
 * Generic column whose constructors pass the name and optional formatter straight to the base
 * DFBoundColumn; TDFControl only constrains the type to a Control that edits a field and has a
 * parameterless constructor.
 */
using Forks.EnterpriseServices.DataForm;
using System.Web.UI;

namespace FendaVan.WebControls2.DFGrids
{
    public class DFBoundColumn<TDFControl> : FendaVan.WebControls2.DFBoundColumn
        where TDFControl : Control, IDFFieldEditor, new()
    {
        public DFBoundColumn(string name)
            : base(name)
        {
        }

        public DFBoundColumn(string name, ICustomDisplayFormatter formatter)
            : base(name, formatter)
        {
        }
    }
}
