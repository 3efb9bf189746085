/*
 * A radar chart axis that inherits XAxis, and with it Offset = true. It adds spoke labels under
 * "spoke-labels", and these carry no IgnoreIfNull tag.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class RadarAxis:XAxis
    {
        [JsonProperty("spoke-labels")]
        public XAxisLabels SpokeLabels
        {
            get;
            set;
        }
    }
}
