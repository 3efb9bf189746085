using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.QUASALIAClients;

namespace Quasalia.MainSystem.QUASALIAClients
{
    public class UnitedAuthClient
    {
        /// <summary>
        /// Calls go to the QUASALIA client registered under this name.
        /// </summary>
        private QUASALIAClient bwpclient = new QUASALIAClient("BWP统一验证");

        public UnitedAuthClient()
        {
        }

        /// <summary>
        /// Forwards the username and code to the remote Verify RPC and returns nothing, so any
        /// failure shows up through Call.
        /// </summary>
        public void Verify(string username, string code)
        {
            this.bwpclient.Call("/MainSystem/MainSystem/Rpcs/UnitedAuthRpc/Verify",
                username, code);
        }
    }
}
