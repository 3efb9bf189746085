/*
 * Startup step that initializes BillReportParser with a new BillReportParserSettings. It reads
 * nothing from the init context.
 */
using FendaVan.WebControls2.BillReports;
using FendaVan.WebPluginFramework.Settings;

namespace FendaVan.WebPluginFramework.Initing
{
    internal sealed class InitBillReport : IInitStep
    {
        public void Execute(InitContext context)
        {
            BillReportParser.Init(new BillReportParserSettings());
        }

        public string Name { get { return "BillReport"; } }
    }
}
