/*
 * Renders nothing: an empty literal stands in when the report has no printable content.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 表示在没有可打印的内容时，底层报表控件的显示
    /// </summary>
    internal sealed class EmptyBand : Band
    {
        internal override Control CreateControls(BillReport report)
        {
            return new LiteralControl(string.Empty);
        }
    }
}
