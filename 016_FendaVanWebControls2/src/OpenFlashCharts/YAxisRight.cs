/*
 * A distinct type with exactly the members of YAxis, including its Offset default.
 */
namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class YAxisRight:YAxis
    { }
}
