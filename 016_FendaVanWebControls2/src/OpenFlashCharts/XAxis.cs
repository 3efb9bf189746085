/*
 * A horizontal chart axis whose constructor turns the inherited Offset on. It adds an optional
 * tick height and labels, both nullable and tagged IgnoreIfNull. RadarAxis derives from it.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class XAxis:Axis
    {
        public XAxis()
        {
            Offset = true;
        }

        [IgnoreIfNull]
        [JsonProperty("tick-height")]
        public int? TickHeight
        {
            get;
            set;
        }

        [JsonProperty("labels")]
        [IgnoreIfNull]
        public XAxisLabels Labels
        {
            get;
            set;
        }
    }
}
