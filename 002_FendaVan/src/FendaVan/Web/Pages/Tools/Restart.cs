/*
 * Restarts the current subsystem in two requests, after a browser confirmation. Callers without
 * the restart role get an exception. A request without a Confirm query value only registers a
 * confirm dialog, and accepting it reloads the page with Confirm=OK. A request carrying any
 * non-empty Confirm value logs who restarted, shows a notice and asks the platform to restart from
 * the application's root path.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.Web.Pages;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;
using Forks.Utils;

namespace FendaVan.Web.Pages.Tools
{
    class Restart : ServerPage
    {
        static Logger mLog = new Logger("Restart");

        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            if (!User.IsInRole("System.系统维护.重新启动"))
                throw new AppSecurityException();
            if (string.IsNullOrEmpty(Request.QueryString["Confirm"]))
            {
                // The confirm URL adds Confirm=OK to the raw URL's query string, or starts one.
                string str = @"<script language='javascript'>
if(confirm('您的操作将会对其他用户使用产生影响,确定要重新启动{system}系统么?'))
{
	location.href='{url}Confirm=OK';
}
</script>";
                // JavaScriptStringEncode escapes the URL so that it can sit inside the
                // single-quoted string of the script.
                str = str.Replace("{system}", Wpf.SubSystem).Replace("{url}",HttpUtility.JavaScriptStringEncode(Request.RawUrl + (Request.RawUrl.Contains("?") ? "&" : "?")));
                this.Page.ClientScript.RegisterStartupScript(this.GetType(),"confirm",str);
            }
            else
            {
                // Logged as a warning with the user's name and the subsystem before the restart is
                // requested.
                mLog.Warning(string.Format("{0}重新启动了{1}系统",CurrentUser.Name,Wpf.SubSystem));
                form.Controls.Add(new LiteralControl(string.Format("<h2>请求已提交,{0}系统将重新启动</h2>",Wpf.SubSystem)));
                Wpf.Platform.Restart(Server.MapPath("~/"));
            }
        }
    }
}
