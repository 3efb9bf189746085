/*
 * Shows SQL monitoring statistics as an HTML report: the peak concurrency, the queries running now
 * and the slowest queries, each with its elapsed milliseconds. A log query-string value of 1
 * starts logging SQL to a file and 0 stops it; any other value does nothing. The log file is
 * sql.log in the application folder unless a path parameter names another file, which must resolve
 * inside that folder.
 */
using System.Collections.Generic;
using System.IO;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebControls2;
using Forks.Utils.Data;
using System.Text;
using System.Data.SqlClient;
using System.Globalization;

namespace FendaVan.Web.Pages.Tools
{
    sealed class SqlList : ServerPage
    {
        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            form.EAdd(new PageTitle("查询统计"));
            // The report is built before any logging change requested below is applied.
            form.EAddLiteral(GenReport());

            if (!string.IsNullOrEmpty(Request.QueryString["log"]))
            {
                string log = Request.QueryString["log"];
                if (log == "1")
                    SqlMonitor.StartLog2File(Path);
                if (log == "0")
                    SqlMonitor.StopLog2File();
            }
        }

        private string CustomPath { get { return Request.QueryString["path"]; } }
        /// <summary>
        /// Example: with the application at C:\app and path=logs\a.log, fullPath is
        /// C:\app\logs\a.log and is returned, while path=..\x.log resolves to C:\x.log, which lacks
        /// the C:\app\ prefix and throws ArgumentException.
        /// </summary>
        private string Path
        {
            get
            {
                if (string.IsNullOrEmpty(CustomPath))
                    return System.IO.Path.Combine(Request.PhysicalApplicationPath, "sql.log");

                string basePath = System.IO.Path.GetFullPath(Request.PhysicalApplicationPath);
                // The trailing separator makes the prefix test match whole folder names, so a
                // sibling folder such as C:\app2 is not accepted as being inside C:\app.
                if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), System.StringComparison.Ordinal))
                    basePath += System.IO.Path.DirectorySeparatorChar;

                string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, CustomPath));
                if (!fullPath.StartsWith(basePath, System.StringComparison.OrdinalIgnoreCase))
                    throw new System.ArgumentException("日志路径必须位于应用程序目录内", "path");
                return fullPath;
            }
        }

        private static string GenReport()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<p>最高并发：");
            sb.Append(SqlMonitor.MaxConCurrent);
            sb.Append("</p>");

            DumpRecs(sb, "正在执行的查询", SqlMonitor.GetCurrent());
            DumpRecs(sb, "最慢的查询", SqlMonitor.SlowestQueries());

            return sb.ToString();
        }

        private static void DumpRecs(StringBuilder sb, string title, IEnumerable<SqlExecutingRec> recs)
        {
            sb.Append("<hr><h3>");
            sb.Append(title);
            sb.Append("</h3><ol>");

            // Each record becomes one list item holding its SQL text followed by the elapsed time.
            foreach (SqlExecutingRec rec in recs)
            {
                sb.Append("<li>");
                sb.Append(rec.Sql);
                sb.Append("&nbsp;");
                // The format "#,#" groups thousands with commas in the invariant culture, so 12345
                // becomes 12,345, and a zero value prints as an empty string.
                sb.Append(rec.Elapsed.ToString("#,#", CultureInfo.InvariantCulture));
                sb.Append(" ms");
                sb.Append("</li>");
            }

            sb.Append("</ol>");
        }
    }
}
