/*
 * Declares an internal sealed class named HeaderBand with no members.
 */
namespace FendaVan.WebControls2.DFGrids
{
	using System.Web.UI;
	
	internal sealed class HeaderBand
	{
	}
}
