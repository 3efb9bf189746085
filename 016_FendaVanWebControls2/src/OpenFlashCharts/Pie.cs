/*
 * A pie chart element whose constructor sets the chart type to "pie" and picks defaults: border 2,
 * alpha 0.6, animation on and gradient fill on. Colors is the only member tagged IgnoreIfNull.
 * Border, Alpha, Animate, StartAngle and GradientFillMode are non-nullable and carry no
 * IgnoreIfNull.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class Pie:ChartElemnet<PieValue>
    {
        public Pie()
        {
            ChartType = "pie";
            Border = 2;
            Alpha = 0.6M;
            Animate = true;
            GradientFillMode = true;
        }


        [JsonProperty("colours")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819")]
        [IgnoreIfNull]
        public string[] Colors
        {
            get;
            set;
        }

        [JsonProperty("border")]
        public int Border
        {
            get;
            set;
        }

        [JsonProperty("alpha")]
        public decimal Alpha
        {
            get;
            set;
        }

        [JsonProperty("animate")]
        public bool Animate
        {
            get;
            set;
        }

        /// <summary>
        /// Never set by the constructor, so it keeps the decimal default of 0 until assigned.
        /// </summary>
        [JsonProperty("start-angle")]
        public decimal StartAngle
        {
            get;
            set;
        }

        [JsonProperty("gradient-fill")]
        public bool GradientFillMode
        {
            get;
            set;
        }
    }
}
