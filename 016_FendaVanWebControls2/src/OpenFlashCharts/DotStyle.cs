/*
 * A bag of optional styling settings for chart dots, each held as a nullable value or string so
 * any of them can be left unset. Every property carries IgnoreIfNull, and its JsonProperty
 * attribute gives the key it is written under. LineDot and LineHollow fill in Type, and LineHollow
 * also fills in IsHollow.
 */
using System;
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class DotStyle
    {
        [JsonProperty("type")]
        [IgnoreIfNull]
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Sides is a plain int? with no range check, so zero or negative counts are stored as
        /// given.
        /// </summary>
        [IgnoreIfNull]
        [JsonProperty("sides")]
        public int? Sides
        {
            get;
            set;
        }


        [IgnoreIfNull]
        [JsonProperty("alpha")]
        public decimal? Alpha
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

        /// <summary>
        /// BackgroundColor and BackgroundAlpha are separate settings from Color and Alpha and map
        /// to their own keys.
        /// </summary>
        [IgnoreIfNull]
        [JsonProperty("background-colour")]
        public string BackgroundColor
        {
            get;
            set;
        }

        [IgnoreIfNull]
        [JsonProperty("background-alpha")]
        public decimal? BackgroundAlpha
        {
            get;
            set;
        }
        [JsonProperty("width")]
        [IgnoreIfNull]
        public int? Width
        {
            get;
            set;
        }

        [JsonProperty("tip")]
        [IgnoreIfNull]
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

        [JsonProperty("dot-size")]
        [IgnoreIfNull]
        public int? DotSize
        {
            get;
            set;
        }
    }
}
