/*
 * A list of IAction entries for a toolbar, with a helper that appends a separator. The separator
 * is a single shared SepAction instance; its private constructor leaves the static Default as the
 * only instance. It has null text, is disabled, does not support client execution, does nothing
 * when executed and keeps no view state.
 */
namespace FendaVan.WebControls2{
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Web.UI;
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using System;
    public class ActionCollection : List<IAction> {
        public  void AddSeparator() {
            // Each call adds the same shared instance, so the list can hold it several times, and
            // setting Width on one separator changes all of them.
            Add(SepAction.Default);
        }

        #region  供内部系统使用，外部开发者不可使用
       
        internal sealed class SepAction: IAction, IStateManager {
            private SepAction(){
            }
            #region IAction 成员

            public string Text{
                get{return null;}
                // Writes are discarded, so Text stays null.
                set{}
            }

            public System.Web.UI.WebControls.Unit Width{
                get{return _width;}
                set{_width=value;}
            }
            private System.Web.UI.WebControls.Unit _width = System.Web.UI.WebControls.Unit.Empty;

             public bool Enabled{
                get{return false;}
            }
             public bool SupporttingClientExecution{
                 get{
                     return false;
                 }
             }
            public void PrepareClientExecution(System.Web.UI.Control con) {}

            public string GetClientExecutionReference() {
                return null;
            }

        
            public void  Execute(object sender, System.EventArgs e) { }

            #endregion
                
            public static readonly IAction Default=new SepAction();
            #region IStateManager 成员

            public void LoadViewState(object state)
            {
            }

            public object SaveViewState()
            {
                return null;
            }

            public void TrackViewState()
            {
            }

            public bool IsTrackingViewState
            {
                get
                {
                    return false;
                }
            }

            #endregion
        }
        #endregion

    }
}
