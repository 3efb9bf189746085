/*
 * At initialisation, starts the report service only when the report database is enabled, keyed by
 * "B2_" plus the system name, with each type mapped to the name of the plugin that owns its
 * assembly.
 */
using Forks.EnterpriseServices.ReportServices;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitReportService : IInitStep
    {
        #region IInitStep Members

        public void Execute(InitContext context)
        {
            if (Wpf.Settings.ReportDbEnabled)
                ReportService.Init(
                    Wpf.Settings.ReportDbConnectionString,
                    "B2_" + PluginManager.Current.SystemName, x => PluginManager.Current.GetPluginByAssembly(x.Assembly).Name);
        }

        public string Name
        {
            get { return "InitReportService"; }
        }

        #endregion
    }
}
