/*
 * Parses a template stream into bill reports and adds them one after another, each followed by a
 * page-break table.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.IO;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 表示根据模板创建基础报表对象的容器控件
    /// </summary>
    public class TemplateBillReport : Control
    {
        public void ParseTemplate(Stream stream, IDictionary<string, object> parameters)
        {
            // Clearing first means a repeated call replaces the earlier reports.
            Controls.Clear();
            foreach (BillReport report in BillReportParser.Parse(stream, parameters))
            {
                this.Controls.Add(report);
                this.Controls.Add(new LiteralControl("<table style='page-break-after:always;'></table>"));
            }

            // With at least one report, the last control is the trailing break. Removing it keeps
            // an empty page from following the final report.
            if (this.Controls.Count > 1)
            {
                this.Controls.RemoveAt(this.Controls.Count - 1);
            }
        }
    }
}
