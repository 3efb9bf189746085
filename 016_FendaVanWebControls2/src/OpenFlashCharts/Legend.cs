/*
 * A sealed chart text whose constructor can set the inherited Text property.
 */
namespace FendaVan.WebControls2.OpenFlashCharts
{
    public sealed class Legend : ChartText
    {
        public Legend(string legend)
        {
            Text = legend;
        }

        public Legend()
        { ;}
    }
}
