/*
 * Startup step that calls OnInit on one plugin's PluginClass. Its step name joins the plugin's
 * Name and DisplayName, for example "A/B Init".
 */
namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitSinglePluginClass_Init : IInitStep
    {
        readonly Plugin mPlugin;
        public InitSinglePluginClass_Init(Plugin p)
        {
            mPlugin = p;
        }

        public void Execute(InitContext context)
        {
            mPlugin.PluginClass.OnInit();
        }

        public string Name { get { return mPlugin.Name + "/" + mPlugin.DisplayName + " Init"; } }
    }
}
