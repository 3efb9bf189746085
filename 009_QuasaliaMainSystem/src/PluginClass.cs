using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;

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
            Global.Systems.UpdateEndPoints(AspUtil.ApplicationPath);
        }
    }
}
