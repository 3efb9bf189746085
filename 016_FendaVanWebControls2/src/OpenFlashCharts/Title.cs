/*
 * A sealed chart text used as a chart title. OpenFlashChart.Name reads its Text.
 */
namespace FendaVan.WebControls2.OpenFlashCharts
{
    public sealed class Title:ChartText
    {
        public Title()
        { ;}

        public Title(string title)
        {
            Text = title;
        }
    }
}
