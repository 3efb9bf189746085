/*
 * Client for the remote login service. It binds this system once with a bind code, then requests
 * logins and looks up logged-in user names using the stored client ID. The binding state lives in
 * LoginServiceConfig, which every call loads fresh.
 */
using Quasalia.MainSystem.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.QUASALIAClients;

namespace Quasalia.MainSystem
{
    public class LoginServiceClient
    {
        private QUASALIAClient quasaliaClient = new QUASALIAClient("LoginService");

        public string RestUrl
        {
            get { return quasaliaClient.Url; }
        }

        public void BindSystem(string bindCode)
        {
            var cfg = LoginServiceConfig.Load();
            // The remote bind runs before Bound is saved, so a failed call leaves the stored
            // config unchanged.
            quasaliaClient.Call("/MainSystem/B3LoginService/Rpcs/LoginedSystemRpc/BindSystem", cfg.ClientID, bindCode);

            cfg.Bound = true;
            using (var context = new TransactionContext())
            {
                context.Session.Update(cfg);
                context.Commit();
            }
        }

        public string RequestLogin()
        {
            var cfg = LoginServiceConfig.Load();
            // Both login calls refuse to run until BindSystem has saved Bound as true.
            if (!cfg.Bound)
                throw new global::System.Exception("还没有绑定登录系统");
            return quasaliaClient.Call<string>("/MainSystem/B3LoginService/Rpcs/LoginedSystemRpc/RequestLogin", cfg.ClientID);
        }

        public string GetLoginedUsername(string code)
        {
            var cfg = LoginServiceConfig.Load();
            if (!cfg.Bound)
                throw new global::System.Exception("还没有绑定登录系统");
            return quasaliaClient.Call<string>("/MainSystem/B3LoginService/Rpcs/LoginedSystemRpc/GetAuth", cfg.ClientID, code);
        }
    }
}
