/*
 * Startup step that registers a WpfDFGridSettingService with DFGridSettingService. It takes
 * nothing from the init context.
 */
using FendaVan.WebControls2.DataGrids;
using FendaVan.WebPluginFramework.Settings;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitDFGridSetting : IInitStep
    {
        public void Execute(InitContext context)
        {
            DFGridSettingService.Init(new WpfDFGridSettingService());
        }

        public string Name { get { return "DFGridSetting"; } }
    }
}
