// Interim stand-in for the Forks JSON-RPC client (Forks.JsonRpc.Client); replaced by the real one at merge.
using System;

namespace Forks.JsonRpc.Client {

    public static class RpcFacade {

        public static void Init(string url, string appName) {
            throw new NotImplementedException();
        }

        public static T Call<T>(string path, params object[] args) {
            throw new NotImplementedException();
        }
    }
}
