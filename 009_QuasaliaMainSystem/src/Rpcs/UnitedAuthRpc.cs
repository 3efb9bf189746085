/*
 * Exposes united-login verification as a JSON-RPC call: the user name and code go straight to
 * UnitedAuthBL.Verify, and the call is declared without the Anonymity flag.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.Ioc;
using Forks.Json;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.SqlDoms;
using Quasalia.MainSystem.BL;

namespace Quasalia.MainSystem.Rpcs
{
    [Rpc]
    public static class UnitedAuthRpc
    {
        [Rpc]
        public static void Verify(string username, string code)
        {
            UnitedAuthBL.Instance.Verify(username, code);
        }
    }
}
