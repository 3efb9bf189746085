using FendaVan.WebPluginFramework;

namespace QUASALIA.B3System
{
    /// <summary>The B3System plugin (config/plugins/B3System.xml): registers its pick list of subsystems.</summary>
    sealed class PluginClass : IPluginClass
    {
        public void OnInit()
        {
            B3SystemChoiceBoxDataProvider.Register();
        }
    }
}
