/*
 * Base page that times each request and reports SQL activity. The static constructor turns on
 * SqlUtilTracer performance logging for the application domain, and each instance starts a
 * stopwatch when it is constructed. After pre-render completes, the page writes an HTML block with
 * the query count, the total SQL time, the elapsed page time and a hidden detail section listing
 * each traced statement with its duration and connection. That text is then passed to the
 * subclass's OnPageExecInfo.
 */
namespace FendaVan.WebControls2{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Diagnostics;
    using System.Text;
    using System.IO;
    using Forks.Utils.Data;

    /// <summary>
    /// 页面的基类
    /// </summary>
    public abstract class TSPage : System.Web.UI.Page {
        static TSPage() {
            SqlUtilTracer.EnablePerfLog = true;
        }

        private readonly Stopwatch mPageBench = new Stopwatch();

        #region class start
        #region Constructors

        protected TSPage() { 
            mPageBench.Start();

        }

        #endregion Constructors
        #endregion class end

        #region region start
        #region Other Methods

        protected abstract void OnPageExecInfo(string pageInfo);

        protected override void OnPreRenderComplete(EventArgs e) {
            base.OnPreRenderComplete( e);
            // Running at PreRenderComplete lets the text go into a control that still renders
            // afterwards; time spent rendering is therefore not counted in the page total.
            this.OnPageExecInfo(GenRunInfo());
        } 

        private string GenRunInfo() {
            StringBuilder sb=new StringBuilder();
            using(HtmlTextWriter tw=new HtmlTextWriter(new StringWriter(sb))){
                RenderDebugInfo(tw);
            }
            return sb.ToString() ;
        }

        #endregion Other Methods
        #endregion region end

        private  void  RenderDebugInfo(HtmlTextWriter writer)
        {
            // The stopwatch is stopped here and never restarted, so the page time covers
            // construction up to this point only.
            mPageBench.Stop(); 
            int queryCount=SqlUtilTracer.PerfRec.Count;
            int queryTime=SqlUtilTracer.PerfRec.TotalTime ;
            writer.Write("SQL语句个数：<b>");
            writer.Write(queryCount); 
            writer.Write("</b>&nbsp;&nbsp;&nbsp;SQL总执行时间：<b>");
            writer.Write(queryTime);
            writer.Write("</b>&nbsp;毫秒&nbsp;&nbsp;&nbsp;");
            writer.Write("页面总执行时间：<b>");
            writer.Write(mPageBench.ElapsedMilliseconds);
            // The 详细 link shows the hidden sqlDetail div by setting its display to inline, and
            // returns false so the # link does not navigate.
            writer.Write("</b>&nbsp;毫秒&nbsp;&nbsp;&nbsp;<a onclick=\"document.all.sqlDetail.style.display='inline';return false;\" href='#'>详细</a><br><br>");
            writer.Write("<div style=\"display: none; BACKGROUND-COLOR: #ffffcc\" id='sqlDetail'><TABLE id='Table1' width='100%'><tr><td style='BACKGROUND-COLOR: lightgoldenrodyellow'>");
            int i=1;
            foreach(SqlUtilTraceRec rec in SqlUtilTracer.PerfRec){
                writer.Write(i);
                writer.Write(". <pre>"); 
                // SQL text and the raw URL are HTML-encoded because statements and query strings
                // may contain < or &.
                writer.Write(HttpUtility.HtmlEncode(rec.Sql));
                writer.Write("</pre>&nbsp;&nbsp;执行时间&nbsp;&nbsp;");
                writer.Write(rec.Duration);
                writer.Write("&nbsp;&nbsp;连接");
                writer.Write(rec.ConnectionId);
                writer.Write("<br/><br/>");
                ++i; 
            }
            writer.Write("当前页面URL:"+HttpUtility.HtmlEncode(Request.RawUrl));
            
            writer.Write("</td></tr></TABLE></div>");
        }
    }
}
