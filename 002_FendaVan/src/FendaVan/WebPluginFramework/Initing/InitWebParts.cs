/*
 * Startup step that initializes WebPartService with a new WpfWebPartService.
 */
using FendaVan.WebControls2.WebParts;
using FendaVan.WebPluginFramework.Settings;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitWebParts : IInitStep
    {
        public void Execute(InitContext context)
        {
            WebPartService.Init(new WpfWebPartService());
        }

        public string Name { get { return "WebParts"; } }
    }
}
