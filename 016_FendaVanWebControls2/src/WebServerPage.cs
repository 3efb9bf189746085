/*
 * Base for pages whose whole markup is built in code. FrameworkInitialize writes the html and body
 * literals, adds a head filled by InitHead and a form filled by the subclass's InitForm, and in
 * DEBUG builds adds two literals for error text and run information; TSPage's timing text goes
 * into the second. Exceptions raised by postback event handlers are caught and passed to
 * OnException, which shows the message in an alert. Helpers add literals and buttons and read
 * view-state values with a default or by creating them on demand.
 */
namespace FendaVan.WebControls2{
    using System.Web.UI ;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Diagnostics;
    using System;
    /// <summary>
    /// 服务器页面
    /// </summary>
    public abstract partial class WebServerPage:TSPage,IServerPage{
        
        #region virtual section start
        protected delegate T ObjectCreater<T>();
        protected abstract void InitForm(System.Web.UI.HtmlControls.HtmlForm form);

        protected override void FrameworkInitialize(){
            base.FrameworkInitialize();
            
            // The tree is built here, before Init, so the controls that InitHead and InitForm add
            // take part in view-state and postback processing from the start.
            AddLiteral(this,"<html xmlns:ts>\n");            
            HtmlHead head = new HtmlHead();
            InitHead(head); 
            Controls.Add(head);
            if(BodyScrollable)
                AddLiteral(this,"<body>");
            else
                AddLiteral(this,"<body scroll=\"no\">");
                
            HtmlForm form = new HtmlForm();
            InitForm(form);
            Controls.Add(form);
            AddDebugControls();
            AddLiteral(this,"</body></html>");
        }
      
        /// <summary>
        /// body是否可滚动
        /// </summary>
        protected virtual bool BodyScrollable{
            get{return true;}
        }
        #endregion section end

        #region  class start
        
        
        private System.Web.UI.LiteralControl mErrorLabel;
        private System.Web.UI.LiteralControl mRunInfoLabel;
        
        #endregion class ends

        #region Other Methods
        
        protected  override  void OnPageExecInfo(string pageInfo){
            mRunInfoLabel.Text = pageInfo; 
    
        }

        /// <summary>
        /// Calls to this method are compiled only in builds that define DEBUG, so release builds
        /// create neither literal.
        /// </summary>
        [Conditional("DEBUG")]
        private void AddDebugControls()
        {
            mErrorLabel = new LiteralControl();
            Controls.Add(mErrorLabel);

            mRunInfoLabel = new LiteralControl();
            Controls.Add(mRunInfoLabel);
        }

        protected override void RaisePostBackEvent(
            IPostBackEventHandler sourceControl, string eventArgument) {

            try {
                // Only exceptions thrown by postback event handlers are caught here; failures in
                // other lifecycle stages propagate as usual.
                base.RaisePostBackEvent(sourceControl, eventArgument);
            } catch (Exception ex) {
                this.OnException(ex);
            }
        }
        #endregion Other Methods
        #region
        public override void ProcessRequest(HttpContext context){
            // Set before base.ProcessRequest runs the page lifecycle, so URL resolution during
            // that lifecycle uses the requested file's app-relative path.
            this.AppRelativeTemplateSourceDirectory=context.Request.AppRelativeCurrentExecutionFilePath;          
            base.ProcessRequest(context);
        }
        #endregion
        #region
        protected override void OnPreRender(EventArgs e){
            base.OnPreRender(e);
            AspUtil.RegisterWebControlEnvironment(this);
        }
        #endregion
        
        public virtual void OnException(Exception e) {
            AspUtil.Alert(this, e.Message);
            mErrorLabel.Text =e.ToString() ;
        }

        protected virtual void InitHead(HtmlHead head) {
            AddLiteral(head,"<base target=\"_self\"/>");            
        }
        
        protected static void AddLiteral(Control owner, string literal) {
            owner.Controls.Add(new LiteralControl(literal));
        }
        
        protected static void AddDivBegin(Control owner){
           AddLiteral(owner,"<div>");
        }

        protected static void AddDivEnd(Control owner){
            AddLiteral(owner,"</div>");
        }
        
        protected static void AddNbsp(Control owner){
            AddLiteral(owner,"&nbsp;");
        }
        
        protected static void AddNewLine(Control owner){
            AddLiteral(owner,"<br/>");
        }
        
        protected static TSButton CreateBtn(string text, EventHandler onClick){
            TSButton btn = new TSButton();
            btn.Text = text;
            btn.Click +=onClick;
            return btn;
        }

        #region ViewState handler
        /// <summary>
        /// When the entry is missing, creater runs and its result is stored and returned, so later
        /// reads in the same request and after a postback get that stored value.
        /// </summary>
        protected  T GetFromViewState<T>(string key, ObjectCreater<T> creater) {
            object val = ViewState[key];
            if (val != null) {
                return (T)val;
            } else {
                T newVal = creater();
                ViewState[key] = newVal;
                return newVal;
            }
        }
        /// <summary>
        /// Unlike the overload above, this one returns the default without storing it.
        /// </summary>
        protected  T GetFromViewState<T>(string key, T defaultValue) {
			object val=ViewState[key]; 
			if(val!=null){
                return (T)val;
            }else{
                return defaultValue;
            }
        }
        #endregion
    }
}
