using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts {

    /// <summary>The root of the chart's JSON.</summary>
    public class Chart {
        [JsonProperty("title")]
        [IgnoreIfNull]
        public Title Title { get; set; }
    }

    /// <summary>A series of the chart; <typeparamref name="T"/> is the type of its points.</summary>
    public abstract class ChartElemnet<T> {
        [JsonProperty("type")]
        public string ChartType { get; set; }
    }

    public abstract class LineBase {
        protected LineBase() {
            DotStyle = new DotStyle();
        }

        [JsonProperty("dot-style")]
        public DotStyle DotStyle { get; set; }
    }

    public abstract class Axis {
        [JsonProperty("offset")]
        public bool Offset { get; set; }
    }

    public abstract class ChartText {
        [JsonProperty("text")]
        [IgnoreIfNull]
        public string Text { get; set; }
    }

    public class XAxisLabels {
    }
}
