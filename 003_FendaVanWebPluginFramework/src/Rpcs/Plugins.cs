/*
 * Lists installed plugins to callers without requiring auth, as name and display-name pairs in the
 * order SortByDependency returns.
 */
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.JsonRpc;

namespace FendaVan.WebPluginFramework.Rpcs {
    [Rpc(RpcFlags.None)]
    internal static class Plugins {

        [Rpc(RpcFlags.None)]
        public static List<StrPair> GetInstalled() {
            var lst = PluginManager.Current.SortByDependency();
            return lst.Select(x => new StrPair(x.Name, x.DisplayName)).ToList();
        }
    }
}
