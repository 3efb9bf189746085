/*
 * Auth plugin that stamps the WpfUser already placed in context["User"] with the client IP and
 * software, then asks the license info to admit the login, throwing a WpfException when it
 * refuses.
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.Messaging;

namespace Quasalia.MainSystem.Auth
{
    class LicenseAuth : IAuthPlugin
    {
        public void Auth(IDictionary<string, object> context)
        {
            // Needs an earlier plugin to have stored "User"; Global registers this plugin after
            // PasswordAuth, which sets it.
            var user = (WpfUser) context["User"];
            user.LoginLocation = BLContext.ClientIP;
            user.ClientSoftware = BLContext.ClientSoftware;
            if (!LicenseMan.Info.RequestLogin(user))
            {
                throw new WpfException("[PAM] 您登录的帐套站点数已用完，请稍后重试！");
            }
        }
    }
}
