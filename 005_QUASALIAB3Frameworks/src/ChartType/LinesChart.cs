/*
 * Data classes for a line chart that follow the same shape as the bar chart: ChartLine holds a
 * type string, LineData with labels and datasets, and LineOptions with y-axis scales. Unlike a bar
 * dataset, a line dataset has a single background and border colour, plus many drawing settings
 * that its constructor fills with defaults. A y axis here carries only a stacked flag.
 */
using System.Collections.Generic;

namespace QUASALIA.B3Frameworks.ChartType
{
    public class ChartLine
    {
        /// <summary>
        /// Creates empty data and options; type stays null until the caller sets it.
        /// </summary>
        public ChartLine()
        {
            this.data = new LineData();
            this.options = new LineOptions();
        }
        /// <summary>
        ///  line
        /// </summary>
        public string type { get; set; }
        public LineData data { get; set; }
        public LineOptions options { get; set; }
    }
    public class LineData
    {
        public LineData()
        {
            labels = new List<string>();
            datasets = new List<LineDataset>();
        }
        public List<string> labels { get; set; }
        public List<LineDataset> datasets { get; set; }
    }
    public class LineDataset
    {
        /// <summary>
        /// Defaults are: width 1, no fill, tension as the string "0.1", butt caps, no dash, miter
        /// joins, white points of radius 1, hover radius 5, hit radius 10 and spanGaps on. The
        /// colours it does not set stay null.
        /// </summary>
        public LineDataset()
        {
            this.data = new List<decimal?>();
            this.borderWidth = 1;
            this.fill = false;
            this.lineTension = "0.1";
            this.borderCapStyle = "butt";
            this.borderDash = new List<string>();
            this.borderDashOffset = 0.0;
            this.borderJoinStyle = "miter";
            this.pointBackgroundColor = "#fff";
            this.pointBorderWidth = 1;
            this.pointHoverRadius = 5;
            this.pointHoverBorderWidth = 2;
            this.pointRadius = 1;
            this.pointHitRadius = 10;
            this.spanGaps = true;
        }
        public string label { get; set; }
        /// <summary>
        /// Nullable entries let a label have no value.
        /// </summary>
        public List<decimal?> data { get; set; }

        /// <summary>
        /// Single strings that cover the whole line, unlike the per-bar lists in BarDataset.
        /// </summary>
        public string backgroundColor { get; set; }
        public string borderColor { get; set; }
        public int? borderWidth { get; set; }
        public bool fill { get; set; }
        public string lineTension { get; set; }
        public string borderCapStyle { get; set; }
        public List<string> borderDash { get; set; }
        public double borderDashOffset { get; set; }
        public string borderJoinStyle { get; set; }
        /// <summary>
        /// No default is set, so this and the two hover colours stay null unless assigned.
        /// </summary>
        public string pointBorderColor { get; set; }
        public string pointBackgroundColor { get; set; }
        public int pointBorderWidth { get; set; }
        public int pointHoverRadius { get; set; }
        public string pointHoverBackgroundColor { get; set; }
        public string pointHoverBorderColor { get; set; }
        public int pointHoverBorderWidth { get; set; }
        public int pointRadius { get; set; }
        public int pointHitRadius { get; set; }
        public bool spanGaps { get; set; }
    }
    public class LineOptions
    {
        public LineOptions()
        {
            scales = new LineScales();
        }
        public LineScales scales { get; set; }
    }
    public class LineScales
    {
        /// <summary>
        /// Starts with no y axes; the caller adds them.
        /// </summary>
        public LineScales()
        {
            this.yAxes = new List<LineYAxe>();
        }
        public List<LineYAxe> yAxes { get; set; }
    }
    public class LineYAxe
    {
        /// <summary>
        /// False unless set, since LineYAxe has no constructor.
        /// </summary>
        public bool stacked { get; set; }
    }
}
