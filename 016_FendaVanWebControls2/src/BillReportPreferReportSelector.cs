/*
 * Dialog page for choosing which print formats of a report file are the defaults. The report path
 * comes from the f query value and is resolved under ~/config/, and a path outside that folder is
 * rejected with HTTP 400. When a sibling .chg file exists it is read instead. On the first request
 * the format list is read into view state and bound to an edit grid in which only the Default
 * column can be edited. The OK button gathers the physical names of the checked rows, requires at
 * least one, saves them and closes the dialog.
 */
namespace FendaVan.WebControls2{
    using System.Web.UI ;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using Forks.Utils.IO;
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using FendaVan.WebControls2.BillReports;
    using System.Collections;
    /// <summary>
    /// 默认打印格式选择页面
    /// </summary>
    public sealed class BillReportPreferReportSelector:WebServerPage{
        private DFEditGrid dg;
        
        protected override void  InitHead(HtmlHead head){
            base.InitHead(head);
            AddLiteral(head,"<title>打印格式设置</title>");
            
        }
        protected override void OnLoad(EventArgs e){
            base.OnLoad(e);
            // Only the first request reads the file. On postbacks the list stays in view state,
            // which GridEditor.GetData hands to the grid.
            if(!IsPostBack){
                this.Data=BillReportParser.GetFormatInfo(ReportFile);
                dg.DataBind(); 
            }
        }

		
        #region private method 
        private string ReportFile{
            get{
                string configDir=Path.GetFullPath(Server.MapPath("~/config/"));
                string cf=Path.GetFullPath(Server.MapPath(Path.Combine("~/config/",Request.QueryString["f"])));
                if(!IsInFolder(cf,configDir)){
                    throw new HttpException(400,"无效的报表文件");
                }
                // A file with the same name and a .chg extension takes precedence when it exists;
                // for a/b.xml the candidate is a/b.chg.
                string cc=Path.ChangeExtension(cf,"chg");
                return FS.FileExists(cc)?cc:cf;
            }
        }
        private static bool IsInFolder(string path,string folder){
            // A trailing separator is forced onto the folder so that a sibling such as
            // ...\config2\x does not count as being inside ...\config. The prefix comparison
            // ignores case.
            string root=folder.TrimEnd(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar)+Path.DirectorySeparatorChar;
            return path.StartsWith(root,StringComparison.OrdinalIgnoreCase);
        }
        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form) {
            
            form.Controls.Add(new LiteralControl("选择＂"+BillReportParser.GetDisplayName(ReportFile)+"＂的默认打印格式:"));
            // The grid is created here, and InitForm runs from FrameworkInitialize, so dg already
            // exists when OnLoad calls DataBind.
            dg=new DFEditGrid(new GridEditor(this)) ;
            dg.Width=Unit.Percentage(100);
            dg.Columns.Add(new DFEditGridColumn("DisplayName")); 
            dg.Columns.Add(new DFEditGridColumn("Default")); 
            dg.AllowPaging=false;
            HLayoutPanel p=new HLayoutPanel();
            p.Add(
                 new TSButton("确定",delegate(object sender, EventArgs e) {
                     // Copies the checkbox values the user edited back into the row objects before
                     // they are read.
                     dg.GetFromUI();
                     var sl=new List<string>();
                     foreach(ReportFormatInfo row in dg.Data){
                         if(row.Default){
                             sl.Add(row.PhyName);
                         }
                     }
                     if(sl.Count==0){
                         throw new ApplicationException("必须选择一种默认格式！");
                     }
                     // Several defaults are saved as one string under the report's physical name;
                     // for example, physical names A and B become "A|B".
                     BillReportParser.SetPreferReport(BillReportParser.GetPhyName(ReportFile),String.Join("|",sl.ToArray()));
                     AspUtil.CloseOrReturnValue(this);
                 })
            ) ;
            form.Controls.Add(dg);
            form.Controls.Add(p);
        }
        private object Data{
            get{return ViewState["Data"];}
            set{ViewState["Data"]=value;}
        }
        #endregion
        
        /// <summary>
        /// Gives the grid its row type, the list kept in the page's view state, and its edit rules:
        /// rows cannot be deleted, every row can be selected, and only the Default field can be
        /// edited.
        /// </summary>
        sealed class GridEditor:IDFCollectionEditor{
            readonly BillReportPreferReportSelector mPage;
            public GridEditor(BillReportPreferReportSelector page){
                this.mPage=page;
            }
            
            #region IDFCollectionEditor 成员

            public Type DFClass
            {
                get { return typeof(ReportFormatInfo); }
            }

            public bool AllowDeletion
            {
                get { return false; }
            }

            public bool CanDelete(object obj)
            {
                return false;
            }

            public bool CanSelect(object obj)
            {
                return true;
            }

            public IList GetData()
            {
                return (IList)mPage.Data; 
            }

            public bool IsEditable(IDFField dfFieldInfo, object obj)
            {
                return dfFieldInfo.Name=="Default";
            }

            #endregion
        }
	}

}
