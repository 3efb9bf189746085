/*
 * A line element whose constructor sets the inherited DotStyle's Type to "dot".
 */
using System;
using FendaVan.WebControls2.Json;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class LineDot : LineBase
    {
        public LineDot()
            : base()
        {
            DotStyle.Type = "dot";
        }
    }
}
