using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.MainSystem
{
    /// <summary>
    /// The MainSystem plugin (config/plugins/MainSystem.xml): starts the login chain, the licence and the
    /// systems of config/systems.xml, and routes messages to them.
    /// </summary>
    sealed class PluginClass : IPluginClass
    {
        public void OnInit()
        {
            Global.Init();
            Join();
        }

        /// <summary>
        /// Routes the systems' messages, and checks MainSystem's own JSON-RPC calls against its sessions: the System
        /// plugin leaves them to MainSystem.
        /// </summary>
        internal static void Join()
        {
            Global.Systems.UpdateEndPoints(AspUtil.ApplicationPath);
            RpcRuntime.SetFilterFactory(x => new RpcAuthFilter(x));
        }

        sealed class RpcAuthFilter : RpcAuthFilterBase
        {
            public RpcAuthFilter(IRpcHandler handler) : base(handler)
            {
            }

            protected override bool TryGetUser(string ticket, out WpfUser user)
            {
                return Global.EasyAuth.TryGetAndCheckIn(ticket, out user);
            }
        }
    }
}
