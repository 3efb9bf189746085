using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 表示多页报表的第几页
    /// </summary>
    internal struct PageNo
    {
        /// <summary>
        /// Both values are stored as given; no range check is made here.
        /// </summary>
        private readonly int mCurNo;
        private readonly int mTotal;

        public PageNo(int curNo, int total)
        {
            mCurNo = curNo;
            mTotal = total;
        }

        public int CurNo
        {
            get
            {
                return mCurNo;
            }
        }

        public int Total
        {
            get
            {
                return mTotal;
            }
        }
    }

    /// <summary>
    /// 类似页码，水平线等辅助信息的封装类型
    /// </summary>
    public sealed class PagerBand : PagerBandBase
    {
		//分页打印面的第二个表头出现在第一个表尾的后面,要求打印时不能出现第一个表尾,在每个Page的表尾加上page-break-after:always属性
		private const string PageBreakStyle = " style='page-break-after:always;'";
        public const string PageBreak = "<table style='page-break-after:always;'></table>";

        internal override Control CreateControls(BillReport report)
        {
            string str = "示例公司";
            object obj;
            if (((IDictionary<string, object>)Config.GlobalVars).TryGetValue("COPYRIGHT", out obj))
            {
                str = (string) obj;
            }

            StringBuilder result = new StringBuilder();
            result.Append("<table width='100%' ");
            // Only pages before the last get page-break-after, so no blank sheet follows the last
            // page. For example, page 2 of 3 breaks and page 3 of 3 does not.
            if (report.CurrentPage.CurNo < report.CurrentPage.Total)
            {
                result.Append(PageBreakStyle);
            }
            result.Append("><tr><td width='25%' style='white-space:nowrap;word-break:keep-all;'>【"+ str +"】</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>");
            result.Append("第");
            result.Append(report.CurrentPage.CurNo);
            result.Append("页 共");
            result.Append(report.CurrentPage.Total);
            result.Append("页</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>打印人：");
            result.Append(report.Page.User.Identity.Name);
            result.Append("</td><td width='25%' style='white-space:nowrap;word-break:keep-all;'>打印时间： ");
            result.Append(DateTime.Now.ToString());
            result.Append("</td></tr></table>");

            return new LiteralControl(result.ToString());
        }
    }

}
