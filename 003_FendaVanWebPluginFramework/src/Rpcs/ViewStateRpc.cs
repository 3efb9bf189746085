/*
 * Lets an authenticated caller store a string through AspUtil's persistence medium and returns the
 * result cast to int.
 */
using Forks.EnterpriseServices.JsonRpc;

using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Rpcs {
    [Rpc(RpcFlags.None)]
    public static class ViewStateRpc {

        [Rpc(RpcFlags.RequireAuth)]
        public static int SaveString(string input)
        {
            return (int)AspUtil.SaveToPersistenceMedium(input);
        }
    }
}
