/*
 * Auth plugin that refuses a web login when the first matching login-control rule has Permit
 * false. It does nothing when the feature is off, no LoginControl is configured, or no rule
 * matches.
 */
using System.Collections.Generic;
using Quasalia.MainSystem.Auth;
using Forks.EnterpriseServices.Ioc;
using System.Web;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using System;
using System.ServiceModel;

namespace Quasalia.MainSystem.LoginControls
{
    public class LoginControlAuthPlugin : IAuthPlugin
    {
        #region IAuthPlugin 成员

        public void Auth(IDictionary<string, object> context)
        {
            // Calls running under a WCF OperationContext are not checked.
            if (OperationContext.Current != null)
                return;

            if (!FeatureUtil.Enabled("MainSystem.0005"))
                return;


            var control = IocFactory.Create<LoginControl>("LoginControl");
            if (control == null)
                return;

            // Removes the first ApplicationPath.Length characters. For example, "/app/Login.aspx"
            // with ApplicationPath "/app" becomes "/Login.aspx", the form that Item.LoginUrl is
            // compared with.
            var loginPage = HttpContext.Current.Request.Url.AbsolutePath.Substring(AspUtil.ApplicationPath.Length);

            var item = control.GetMatchedItem(context, loginPage);
            if (item != null)
            {
                if (!item.Permit)
                {
                    throw new Exception(string.Format("登录控制项[{0}]不允许登陆", item.Name));
                }
            }
        }

        #endregion
    }
}
