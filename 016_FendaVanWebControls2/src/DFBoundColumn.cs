/*
 * Builds a grid column bound to one named field: a prompt adapter makes the header, and the detail
 * and sum adapters share the formatter, which is null from the one-argument constructor.
 */
using System;

namespace FendaVan.WebControls2
{
    [Serializable]
    public class DFBoundColumn : DFColumn
    {
        public DFBoundColumn(string name)
            : this(name, null)
        {
        }

        public DFBoundColumn(string name, ICustomDisplayFormatter formatter)
        {
            this.HeaderAdapter = new FendaVan.WebControls2.DFGrids.DFPromptAdapter(name);
            this.DetailAdapter = new FendaVan.WebControls2.DFGrids.BoundDetailAdapter(name, formatter);
            this.SumDataAdapter = new FendaVan.WebControls2.DFGrids.SumDataAdapter(name, formatter);
        }
    }
}
