/*
 * A vertical chart axis whose constructor turns the inherited Offset on. It adds an optional tick
 * length and a plain list of label strings, whereas XAxis uses an XAxisLabels object for its
 * labels.
 */
using System.Collections.Generic;
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class YAxis:Axis
    {
        public YAxis()
        {
            Offset = true;
        }

        [IgnoreIfNull]
        [JsonProperty("tick-length")]
        public int? TickLength
        {
            get;
            set;
        }

        [IgnoreIfNull]
        [JsonProperty("labels")]
        public IList<string> Labels
        {
            get;
            set;
        }
    }
}
