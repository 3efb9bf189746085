/*
 * Abstract base for actions shown as buttons. It keeps a display text set at construction and a
 * settable width that starts as Unit.Empty, and it reports itself as enabled. It finds the current
 * Page lazily from the HTTP context. It implements IStateManager without keeping any state:
 * loading ignores its argument, saving returns null, and tracking only sets a flag that the
 * explicit IsTrackingViewState reads back.
 */
namespace FendaVan.WebControls2{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    /// <summary>
    /// 动作基类
    /// </summary>
    public abstract class ActionBase: IStateManager{
        #region 构造方法
        /// <summary>
        /// 动作的构造方法
        /// </summary>
        /// <param name="text">动作的显示名称</param>
        protected ActionBase(string text){
            mText=text;
        }
        #endregion
        private string mText;
        /// <summary>
        /// 显示名称
        /// </summary>
        public  string Text{
            get{return mText;}
            set{mText=value;}
        }
        /// <summary>
        /// 设置动作按钮的宽度
        /// </summary>
        public virtual System.Web.UI.WebControls.Unit Width{
            get{return _width;}
            set{_width=value;}
        }
        private System.Web.UI.WebControls.Unit _width = System.Web.UI.WebControls.Unit.Empty;
        private System.Web.UI.Page mPage;
        /// <summary>
        /// 获取页面的方法
        /// </summary>
        protected System.Web.UI.Page Page{
            // Resolved once and then cached. The first successful read casts
            // HttpContext.Current.Handler to Page, so a handler that is not a Page throws
            // InvalidCastException. Outside a request it returns null and tries again on the next
            // read.
            get{
                if(mPage==null){
                    if(System.Web.HttpContext.Current!=null){
                        mPage=(System.Web.UI.Page)System.Web.HttpContext.Current.Handler;
                    }
                }
                return mPage;
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        public virtual bool Enabled{
            get{return true;}
        }

        /// <summary>
        ///         /// 加载ViewState
        /// </summary>
        /// <param name="state"></param>
        public virtual void LoadViewState(object state){
          
        }

        /// <summary>
        ///         /// 存储ViewState
        /// </summary>
        /// <returns></returns>
        public  virtual object SaveViewState(){
            return null;
        }
        /// <summary>
        ///         /// 跟踪ViewState
        /// </summary>
        public  void  TrackViewState(){
            mIsTrackingViewState=true; 
        } 
        private  bool mIsTrackingViewState=false;

        /// <summary>
        /// Explicit implementation, so it can be read only through an IStateManager reference.
        /// </summary>
        bool  IStateManager.IsTrackingViewState{
            get{return mIsTrackingViewState;}
        }
    
    }
}
