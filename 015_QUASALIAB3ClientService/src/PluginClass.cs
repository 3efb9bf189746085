using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService
{
    /// <summary>
    /// The B3ClientService plugin (web/B3ClientService/config/plugins/B3ClientService.xml). Its RPCs are found by the scan of its assembly and
    /// its tables by their classes; its timer tasks are named in TimerConfig.xml. It has no init step of its own.
    /// </summary>
    sealed class PluginClass : IPluginClass
    {
        public void OnInit()
        {
        }
    }
}
