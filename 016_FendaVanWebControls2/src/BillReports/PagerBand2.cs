/*
 * Renders the page footer as a literal HTML table of four equal cells: a fixed label, "page N of
 * M", the current user's name and the current time. Every page except the last gets a
 * page-break-after style, so printing breaks after the footer.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;


namespace FendaVan.WebControls2.BillReports {
	///<summary>默认格式页码的页脚带区</summary>
	public sealed class PagerBand2 : PagerBandBase {

		/// <summary>
		/// The leading space keeps this style apart from the width attribute it follows in the
		/// table tag.
		/// </summary>
		private const String PageBreakStyle = " style='page-break-after:always;'";

		///<summary>分页标签:该标签会被内部转换为一个分页html标签，表示强制文档在此出分页</summary>
		public const string PageBreak = "<table style='page-break-after:always;'></table>";

		internal override System.Web.UI.Control CreateControls(BillReport report) {
			var sb = new StringBuilder();
			sb.Append("<table width='100%' ");
			// On the last page, CurNo equals Total, so no break follows the final footer.
			if (report.CurrentPage.CurNo < report.CurrentPage.Total) {
				sb.Append(PageBreakStyle);
			}
			sb.Append("><tr><td width='25%' style='white-space:nowrap;word-break:keep-all;'>【示例公司】</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>");
			sb.Append("第");              //第
			sb.Append(report.CurrentPage.CurNo);
			sb.Append("页 共");                  //页 共
			sb.Append(report.CurrentPage.Total);
			sb.Append("页</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>打印人：");
			sb.Append(report.Page.User.Identity.Name);
			sb.Append("</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>打印时间： ");
			// Uses the server's local time and culture format.
			sb.Append(DateTime.Now.ToString());
			sb.Append("</td></tr></table>");
			return new LiteralControl(sb.ToString());
		}
	}
}
