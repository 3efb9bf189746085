/*
 * Base for actions that run on the server through the subclass's Execute. They report no client
 * execution support, and asking for a client reference calls PCheck.Fail. Confirm is off unless it
 * is set or passed to the constructor; when it is on, OnClientClick produces a browser confirm
 * prompt.
 */
namespace FendaVan.WebControls2{
    using System.Web.UI;
    using Forks.Utils;
    /// <summary>
    /// 服务器端执行动作
    /// </summary>
    public abstract class ServerAction : ActionBase, IAction{
        public  abstract  void  Execute(object  sender, System.EventArgs e);

        protected ServerAction(string text) : this(text,false){
        }
        private bool mConfirm;

        private string mOnClientClick= string.Empty;
        /// <summary>
        /// 服务器端动作的构造方法
        /// </summary>
        /// <param name="text">动作的显示名称</param>
        protected  ServerAction(string text, bool confirm) : base(text) {
            mConfirm=confirm;
        }

        public bool SupporttingClientExecution {
            get {
                return false;
            }
        }

        public  virtual  void  PrepareClientExecution(Control con) {}
        public  string  GetClientExecutionReference() {
            PCheck.Fail("GetClientExecutionReference() In ServerAction is not supported"); 
            return string.Empty;
        }

        /// <summary>
        /// 在客户端提交以前是否要弹出对话框
        /// </summary>
        public  bool Confirm {
            get { return mConfirm; }
            set { mConfirm = value; }
        }

        public string OnClientClick {
            get {
                // An explicit OnClientClick wins. Only when it is empty and Confirm is on is a
                // prompt built from Text; for example, Text 删除 gives return confirm('确定删除吗?');,
                // and choosing cancel returns false so the click does not go ahead.
                if (mOnClientClick.Length==0 && Confirm)
                    return "return confirm('确定" + Text + "吗?');";
                return mOnClientClick;

            }
            set {
                mOnClientClick = value;
            }
        }
    }
}
