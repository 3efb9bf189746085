/*
 * Base for server-side actions that may ask for confirmation. Subclasses implement Execute and
 * NeedConfirm and may override NotConfirmExecute, which does nothing by default. It reports no
 * client execution support, so GetClientExecutionReference returns null and PrepareClientExecution
 * does nothing. ConfirmMessage starts as an empty string, and EnableNotConfirmExecute is a plain
 * settable flag.
 */
namespace FendaVan.WebControls2{
    using System.Web;
    using System.Web.UI;
    /// <summary>
    /// 模式化对话框显示动作
    /// </summary>
    public abstract class ConfirmAction : ActionBase, IAction{
        public  abstract  void  Execute(object sender, System.EventArgs e);
        private string mConfirmMessage= string.Empty;

        protected ConfirmAction(string text) : base(text){
        }
        public abstract bool NeedConfirm();
        public virtual void NotConfirmExecute(object sender, System.EventArgs e){}

        public bool EnableNotConfirmExecute { get; set; }

        /// <summary>
        /// 提交前确认的话
        /// </summary>
        public  string ConfirmMessage{
            get{return mConfirmMessage;}
            set{mConfirmMessage=value;}
        }
        public bool SupporttingClientExecution {
            get {
                return false;
            }
        }
        public  void  PrepareClientExecution(Control con) {}
        public string GetClientExecutionReference() {
            return null;
        }
    }
}
