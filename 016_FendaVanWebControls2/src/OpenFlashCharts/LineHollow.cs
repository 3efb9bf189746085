/*
 * A line element whose constructor marks the inherited DotStyle as hollow and sets its type to
 * "hollow-dot".
 */
using System;
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class LineHollow : LineBase
    {
        public LineHollow()
            : base()
        {
            DotStyle.IsHollow = true;
            DotStyle.Type = "hollow-dot";
        }
    }
}
