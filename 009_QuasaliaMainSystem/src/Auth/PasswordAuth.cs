/*
 * Auth plugin that checks a name and password from the context against IUserBL and stores the
 * validated WpfUser under "User" for later plugins. Failed attempts and lockout are tracked
 * through PasswordUtil with the system config. Contexts carrying restore_login or SkipPasswordAuth
 * bypass the whole check.
 */
using System.Collections.Generic;
using Quasalia.MainSystem.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Auth
{
    sealed class PasswordAuth : IAuthPlugin
    {

        public const string RESTORE_LOGIN = "restore_login";

        public void Auth(IDictionary<string, object> context)
        {
            if (context.ContainsKey(RESTORE_LOGIN))
            {
                return;//从历史登录来的帐户无需进行密码验证。
            }

            // Global.WeChatLoginAndRedirect sets this key, so those logins get no password check
            // here.
            if (context.ContainsKey("SkipPasswordAuth"))
            {
                return;
            }
            PCheck.IsTrue(context.ContainsKey("Name"), "Name");
            string name = (string)context["Name"];
            PCheck.IsTrue(context.ContainsKey("Password"), "Password");
            string pwd = (string)context["Password"];            

            IUserBL userBL = BIFactory.Create<IUserBL>();
            MainSystemConfig sysConfig = new MainSystemConfig();
            // The lock test runs before ValidUser, so a locked name is tested before its password
            // is tried.
            PasswordUtil.TestUserIsLocked(name, sysConfig);
            WpfUser user;
            try
            {
                // Any exception from ValidUser is counted as a password error for this name and
                // then rethrown unchanged.
                user = userBL.ValidUser(name, pwd);
            }
            catch
            {
                PasswordUtil.TouchPasswordError(name, sysConfig);
                throw;
            }
            PasswordUtil.CheckPasswordWhenLogin(user, pwd, sysConfig);
            context["User"] = user;
            // The error count is cleared only after CheckPasswordWhenLogin has returned and the
            // user is stored.
            PasswordUtil.ClearPasswordError(name, sysConfig);
        }
    }
}
