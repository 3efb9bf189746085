/*
 * Marks the end of a page without printing any footer text. On any page before the last it emits
 * an empty table styled page-break-after; on the last page it emits nothing.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    ///  空的表头 页码Band 当所有数据都显示在一页的时候显示这个Band,而不输出任何内容
    /// </summary>
    public sealed class EmptyPagerBand : PagerBandBase
    {
        internal override Control CreateControls(BillReport report)
        {
            if (report.CurrentPage.CurNo < report.CurrentPage.Total)
            {
                return new LiteralControl("<table style='page-break-after:always;'></table>");
            }
            return new LiteralControl(string.Empty);
        }
    }
}
