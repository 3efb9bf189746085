/*
 * Serves context help for the identity passed as ID in the query string, writing raw HTML from
 * Render in one of three modes chosen by query flags. NoHelp=1 shows a not-installed message, and
 * ShowTop=1 renders a thin strip with an edit link. Otherwise a frameset is written whose top
 * frame reloads this same URL with ShowTop=1 and whose main frame shows the help file.
 */
namespace FendaVan.Web.Pages.Tools {
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using Forks.Utils.IO;
    using FendaVan.WebPluginFramework;

    class ViewHelp : Page {
        string getHelpUrl(string identity) {
            string url = "../Help/" + identity + ".html";
            // The help file path is resolved relative to the current request. If the file does not
            // exist, the main frame is pointed back at this page with NoHelp=1.
            if (!FS.FileExists(Request.MapPath(url))) url = "ViewHelp.aspx?NoHelp=1";

            return url;
        }
        protected override void Render(HtmlTextWriter writer) {

            string identity = Request.QueryString["ID"];

            if (Request.QueryString["NoHelp"] == "1") {
                RenderNoHelp(writer);
            } else if (Request.QueryString["ShowTop"] == "1") {
                RenderTop(writer, identity);
            } else {
                
                // WorkBench来的Help都要显示这个顶端Frame
                bool ShowTop = true;

                var sb = new StringBuilder();
                sb.AppendLine("<html><head><title>");
                sb.AppendFormat("B2帮助{0}", HttpUtility.HtmlEncode(identity));
                sb.AppendFormat("</title></head>");

                // rows '20,*' gives the top frame 20 pixels and leaves the rest to the help page.
                sb.AppendFormat("<frameset border=\"0\" framespacing=\"0\" frameborder=\"0\""
                    + (ShowTop ? " rows='20,*'" :
                    ""
                    )
                    + ">");

                if (ShowTop) {
                	// 来自工作台的，先加载一个帮助上一页帮助下一页的frame
                	sb.AppendFormat("<frame noresize scrolling=\"no\"  src='{0}&ShowTop=1'/>", HttpUtility.HtmlAttributeEncode(Request.RawUrl), identity);
                }
                // 无论来自工作台还是直接的，加载<<对象名>>.html帮助网页
                sb.AppendFormat("<frame src='{0}'/>", HttpUtility.HtmlAttributeEncode(getHelpUrl(identity)));
                sb.AppendFormat("</frameset></html>");

                writer.Write(sb.ToString());
            }
        }

        private static void RenderNoHelp(HtmlTextWriter writer) {
            writer.Write("<html><body><h1>");
            writer.Write("系统没有安装您请求的帮助");
            writer.Write("</h1></body></html>");
        }

        private static void RenderTop(HtmlTextWriter writer, string identity) {
            string blIP = "203.0.113.10";

            // The host for the edit link depends on whether the client IP starts with a particular
            // private-network prefix. The link opens on port 2000 with the encoded identity as its
            // anchor.
            if (!string.IsNullOrEmpty(BLContext.ClientIP) && BLContext.ClientIP.StartsWith("192.168.1.")) {
               blIP = "192.168.1.5";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("<html><head>");
            sb.Append(@"<style type=""text/css"">*{margin: 0;padding: 0;font-size: 12px;font-family: 宋体,新宋体,Arial,Verdana,Sans-Serif;	}</style>");
            sb.Append("</head><body>");
            sb.AppendLine("<div>");
            sb.AppendFormat("<a href='http://{0}:2000/b2doc/#{1}' target='_blank'>编辑</a>", blIP, HttpUtility.HtmlAttributeEncode(identity));
            sb.AppendLine("</div>");
            sb.Append("</body></html>");
            writer.Write(sb.ToString());
        }
    }

}
