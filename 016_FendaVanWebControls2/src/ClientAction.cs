/*
 * Base for actions that run in the browser. It always reports client execution support, leaves the
 * server-side Execute and PrepareClientExecution as overridable no-ops, and requires subclasses to
 * supply the script that GetClientExecutionReference returns.
 */
namespace FendaVan.WebControls2
{
	using System.Drawing.Design;
	using System.Web.UI;
    using System;

	public abstract class ClientAction : ActionBase,IAction{
       

		protected ClientAction(string text) : base(text) {}

        public virtual void  Execute(object sender, EventArgs e)
        {
             
        }

        public bool SupporttingClientExecution {
            get {
                return true;
            }
        }

        public abstract string GetClientExecutionReference();
        public virtual void PrepareClientExecution(Control con) {
          
        }
      
	}
}
