/*
 * Client-side action captioned 打印设置 that opens the default-print-format selector for one report
 * file in a dialog. Its enabled state is fixed at construction. The file name is URL-encoded into
 * the f query value, so names containing spaces or & survive the query string.
 */
namespace FendaVan.WebControls2{
    using System.Web;
    /// <summary>
    /// 弹出报表选择
    /// </summary>
    public sealed class BillReportSelectAction : ClientAction{
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rptFile"></param>
        public BillReportSelectAction(string rptFile) : this(rptFile,true){ 
        } 
        
        public BillReportSelectAction(string rptFile,bool enabled) : base("打印设置"){
            mRptFile=rptFile;
            mEnabled=enabled;     
        } 

        private readonly string mRptFile;
        private readonly bool mEnabled;
        public override bool Enabled{
            get{
                return mEnabled;
            }
        } 
        
        public override string GetClientExecutionReference() {
            string url="BillReportPreferReportSelector.aspx?f="+HttpUtility.UrlEncode(mRptFile);
            return "ShowDialog('"+url+"');";
        }
    }
}
