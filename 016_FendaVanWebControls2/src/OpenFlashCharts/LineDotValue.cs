/*
 * One point of a line series, holding optional per-point overrides such as tip, colour, sides,
 * rotation and dot type. Each property is nullable and tagged IgnoreIfNull. An implicit conversion
 * lets a bare decimal? stand in for a point.
 */
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class LineDotValue
    {
        public LineDotValue(decimal? value)
        {
            this.Value = value;
        }
        public LineDotValue()
        { ;}

        /// <summary>
        /// A null argument gives a point whose Value is null rather than a null reference, for
        /// example (LineDotValue)(decimal?)null.
        /// </summary>
        public static implicit operator LineDotValue(decimal? val)
        {
            return new LineDotValue(val);
        }



        [JsonProperty("value")]
        [IgnoreIfNull]
        public decimal? Value
        {
            get;
            set;
        }

        [IgnoreIfNull]
        [JsonProperty("tip")]
        public string Tip
        {
            get;
            set;
        }

        [IgnoreIfNull]
        [JsonProperty("colour")]
        public string Color
        {
            get;
            set;
        }

        [JsonProperty("sides")]
        [IgnoreIfNull]
        public int? Sides
        {
            get;
            set;
        }

        [JsonProperty("rotation")]
        [IgnoreIfNull]
        public int? Rotation
        {
            get;
            set;
        }


        /// <summary>
        /// DotType is written under the key "type", the same key DotStyle.Type uses.
        /// </summary>
        [JsonProperty("type")]
        [IgnoreIfNull]
        public string DotType
        {
            get;
            set;
        }

        [JsonProperty("hollow")]
        [IgnoreIfNull]
        public bool? IsHollow
        {
            get;
            set;
        }
        [IgnoreIfNull]
        [JsonProperty("dot-size")]
        public int? DotSize
        {
            get;
            set;
        }
    }
}
