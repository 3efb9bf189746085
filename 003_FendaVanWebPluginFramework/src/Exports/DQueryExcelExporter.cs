/*
 * Writes the rows described by stored load arguments to an Excel stream through the maintenance
 * utility, with name and content type from the base class.
 */
using System.IO;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DBMaintains;

namespace FendaVan.WebPluginFramework.Exports
{
    public class DQueryExcelExporter : ExcelExporterBase, IExporter
    {
        private readonly LoadArguments mArgs;

        public DQueryExcelExporter(string filename, LoadArguments args)
            : base(filename)
        {
            mArgs = args;
        }

        public void Export(Stream stream)
        {
            DBMaintainUtil.ExportToExcel(mArgs, stream);

        }

    }
}
