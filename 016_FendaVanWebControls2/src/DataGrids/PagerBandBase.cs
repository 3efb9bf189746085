/*
 * Base for single-row footer bands: Rows always reports 1.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;

	internal class PagerBandBase : DFGridBand
	{
		public override int Rows { get { return 1;}}
	}
}
