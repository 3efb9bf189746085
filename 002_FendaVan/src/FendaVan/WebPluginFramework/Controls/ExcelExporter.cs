/*
 * Adapts two data sources to the base Exporter as Excel files: query load arguments and an
 * existing Calc sheet.
 */
using FendaVan.WebPluginFramework.Exports;
using Forks.EnterpriseServices.Calc;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Serialization;

namespace FendaVan.WebPluginFramework.Controls
{
    public class ExcelExporter : Exporter
    {
        public void Export(LoadArguments args, string name)
        {
            // The arguments are cloned by serialization, so later changes to the caller's object
            // do not reach the exporter.
            Export(new DQueryExcelExporter(name, (LoadArguments)SerializeUtil.Clone(args)));
        }

        public void Export(Forks.EnterpriseServices.Calc.Sheet sheet, string name)
        {
            Export(new SheetExcelExporter(sheet, name));
        }
    }
}
