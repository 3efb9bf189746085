/*
 * One pie slice: a required decimal value with an optional label and an optional "on-click"
 * string. The two-argument constructor chains to the one-argument one, then sets the label. The
 * implicit conversion lets a plain decimal, such as 12.5M, stand in for a slice with no label.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class PieValue
    {
        public PieValue(decimal val, string label):this(val)
        {
            Text = label;
        }

        public PieValue(decimal val)
        {
            Value = val;
        }
        public PieValue()
        { ;}


        public static implicit operator PieValue(decimal val)
        {
            return new PieValue(val);
        }


        /// <summary>
        /// Non-nullable and not tagged IgnoreIfNull, unlike Text and Click, so a slice built with
        /// the empty constructor keeps a value of 0.
        /// </summary>
        [JsonProperty("value")]
        public decimal Value
        {
            get;
            set;
        }


        [IgnoreIfNull]
        [JsonProperty("label")]
        public string Text
        {
            get;
            set;
        }

        [IgnoreIfNull]
        [JsonProperty("on-click")]
        public string Click
        {
            get;
            set;
        }
    }
}
