/*
 * Plain data classes that describe a bar chart as a type string, data with labels and datasets,
 * and options with y-axis scales. Every constructor creates its nested lists and objects, so a new
 * ChartBar can take labels and datasets without null checks.
 */
using System.Collections.Generic;

namespace QUASALIA.B3Frameworks.ChartType
{
    public class ChartBar
    {
        /// <summary>
        /// Creates empty data and options; type stays null until the caller sets it.
        /// </summary>
        public ChartBar()
        {
            this.data = new BarData();
            this.options = new BarOptions();
        }
        /// <summary>
        /// bar
        /// </summary>
        public string type { get; set; }
        public BarData data { get; set; }
        public BarOptions options { get; set; }
    }
    public class BarData
    {
        public BarData()
        {
            labels = new List<string>();
            datasets = new List<BarDataset>();
        }
        public List<string> labels { get; set; }
        public List<BarDataset> datasets { get; set; }
    }
    public class BarOptions
    {
        public BarOptions()
        {
            scales = new BarScales();
        }
        public BarScales scales { get; set; }
    }
    public class BarLabels
    {
        public List<string> labels { get; set; }
    }
    public class BarDataset
    {
        /// <summary>
        /// Starts with empty value and colour lists and a border width of 1. The colour lists are
        /// per bar, parallel to data.
        /// </summary>
        public BarDataset(bool isLine = false)
        {
            this.data = new List<decimal?>();
            this.backgroundColor = new List<string>();
            this.borderColor = new List<string>();
            this.borderWidth = 1;
        }
        public string label { get; set; }
        /// <summary>
        /// Nullable entries let a label have no value.
        /// </summary>
        public List<decimal?> data { get; set; }
        public List<string> backgroundColor { get; set; }
        public List<string> borderColor { get; set; }
        public int? borderWidth { get; set; }
    }
    public class BarScales
    {
        public BarScales()
        {
            yAxes = new List<BarYAxe>();
        }
        public List<BarYAxe> yAxes { get; set; }
    }
    public class BarYAxe
    {
        /// <summary>
        /// Each new y axis gets its own ticks object.
        /// </summary>
        public BarYAxe()
        {
            ticks = new BarTicks();
        }
        public BarTicks ticks { get; set; }
    }
    public class BarTicks
    {
        /// <summary>
        /// A public field holding the string "true", not a bool property.
        /// </summary>
        public string beginAtZero = "true";
    }
}
