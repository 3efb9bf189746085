/*
 * Client actions that move to the previous or next entity page. When the request carries an ID
 * query value, and the page is not marked to close, PrepareClientExecution registers a startup
 * script that stores that ID on the button element as entityID. A click then calls
 * turnToNextPrevPage with the subclass's true or false literal and that ID, and returns false to
 * cancel the default click.
 */
namespace FendaVan.WebControls2{
    using System.Web;
    using System.Web.UI;
    /// <summary>
    /// 前一个动作基类
    /// </summary>
    public abstract class NextPrevEntityActionBase:ClientAction{
        private System.Web.UI.WebControls.Unit _width = System.Web.UI.WebControls.Unit.Empty;
        protected NextPrevEntityActionBase(string text):base(text){}
        public override bool Enabled {
            get {
                return true;
            }
        }
        protected static string GenClientScript(
            Control con,string id) {
            // The ID is JavaScript-string-encoded so that quotes in it cannot end the literal. The
            // element is looked up in document.all by the control's ClientID.
            return "document.all['"+con.ClientID+"'].entityID ='"+HttpUtility.JavaScriptStringEncode(id)+"';";
        }
        public sealed override void PrepareClientExecution(Control con) {
            base.PrepareClientExecution(con);
            string id = Page.Request.QueryString["ID"];
            if(string.IsNullOrEmpty(id)){
                return;
            }
            if (!AspUtil.IsMarkedClose(Page)) {
                // The key "init" is shared by every instance of the same concrete type, so a
                // second button of that type on the page gets no script of its own.
                Page.ClientScript.RegisterStartupScript(GetType(),"init",GenClientScript(con, id), true);
            }
        }
        public sealed override string GetClientExecutionReference() {
            return "turnToNextPrevPage("+IsNext+", this.entityID);return false;";
        }
        protected abstract string IsNext { get; }

        public override System.Web.UI.WebControls.Unit Width {
            get { return _width; }
            set { _width = value; }
        }
    }
    /// <summary>
    /// 前一个动作
    /// </summary>
    public sealed class PrevEntityAction:NextPrevEntityActionBase{
        public PrevEntityAction() : base("前单"){}
        protected override string IsNext=>"false";
    }
    /// <summary>
    /// 后一个动作
    /// </summary>
    public sealed class NextEntityAction:NextPrevEntityActionBase{
        public NextEntityAction() : base("后单"){}
        protected override string IsNext=>"true";
    }
}
