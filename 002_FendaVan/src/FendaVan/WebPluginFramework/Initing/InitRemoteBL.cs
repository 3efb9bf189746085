/*
 * Initializes the ServerFacade client with Wpf.SubSystem and the main system root URL.
 */
using Forks.JsonRpc.Client;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitRemoteBL : IInitStep
    {
        public void Execute(InitContext context)
        {
            ServerFacade.Init(Wpf.SubSystem, Wpf.MainSystemRootUrl);
        }

        public string Name
        {
            get { return "RemoteBL"; }
        }
    }
}
