/*
 * Gives a list of DataRow objects its own type name, without adding any members.
 */
using System.Collections.Generic;

namespace FendaVan.WebControls2.DFGrids
{
    internal sealed class DataBand : List<DataRow>
    {
    }
}
