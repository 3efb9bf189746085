using System;
using System.Collections.Generic;
using System.Web;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Quasalia.MainSystem;
using Quasalia.MainSystem.Auth;

namespace QUASALIA.Web.Pages.Mobile
{
    /// <summary>
    /// ~MainSystem/Mobile/Login.aspx, where the pages' "注销" link leads: a visit signs the EasyAuth cookie's
    /// session out; the form posts Name and Password through the login chain, and a passed login gets the
    /// ticket as the EasyAuth cookie (as Global.WeChatLoginAndRedirect sets it) and goes to the mobile start page.
    /// </summary>
    sealed class Login : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            BLContext.Current = new BLContextImpl();
            string error = null;
            if (request.HttpMethod == "POST")
            {
                var d = new Dictionary<string, object> { { "Name", request.Form["Name"] ?? "" }, { "Password", request.Form["Password"] ?? "" } };
                try
                {
                    Global.EasyAuth.Auth(d);
                    response.SetCookie(new HttpCookie("EasyAuth", EasyAuth.GetUserTicket((WpfUser)d["User"])) { Path = AspUtil.ApplicationPath });
                    response.Redirect(AspUtil.ApplicationPath + "Mobile/Default.aspx", false);
                    return;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }
            else if (request.Cookies["EasyAuth"] != null)
            {
                Global.EasyAuth.SignOut(request.Cookies["EasyAuth"].Value);
                response.SetCookie(new HttpCookie("EasyAuth", "") { Path = AspUtil.ApplicationPath, Expires = DateTime.Today.AddDays(-1) });
            }
            response.ContentType = "text/html; charset=utf-8";
            response.Write("<html><head><title>登录</title></head><body><form method='post'>");
            if (error != null) response.Write("<p class='error'>" + HttpUtility.HtmlEncode(error) + "</p>");
            response.Write("用户名 <input name='Name' value='" + HttpUtility.HtmlAttributeEncode(request.Form["Name"]) + "'/><br/>" +
                           "密码 <input name='Password' type='password'/><br/><input type='submit' value='登录'/></form></body></html>");
        }
    }
}
