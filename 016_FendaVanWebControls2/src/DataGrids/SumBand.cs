/*
 * Single-row band that renders only an empty table row with class 'sum', ignoring child controls.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;

	internal sealed class SumBand : DFGridBand
	{
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<tr class='sum'></tr>");
        }
        public override int Rows { get { return 1; } }
    }
}
