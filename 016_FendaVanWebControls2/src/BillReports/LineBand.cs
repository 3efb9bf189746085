/*
 * Renders a horizontal rule as a literal hr tag.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 表示显示一条Html格式水平线
    /// </summary>
    public sealed class LineBand : Band
    {
        internal override Control CreateControls(BillReport report)
        {
            return new LiteralControl("<hr/>");
        }
    }
}
