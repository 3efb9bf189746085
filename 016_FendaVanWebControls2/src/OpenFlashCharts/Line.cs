/*
 * A line element that adds nothing to LineBase and only calls its constructor.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class Line : LineBase
    {
        public Line()
            : base()
        { ;}
    }
}
