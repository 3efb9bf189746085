/*
 * Exports a calculation Sheet by letting it save itself as Excel into the stream; the base class
 * supplies and validates the file name.
 */
using System.IO;
using Forks.EnterpriseServices.Calc;

namespace FendaVan.WebPluginFramework.Exports
{
    public class SheetExcelExporter : ExcelExporterBase, IExporter
    {
        private readonly Sheet mSheet;

        public SheetExcelExporter(Sheet sheet, string filename)
            : base(filename)
        {
            mSheet = sheet;
        }

        public void Export(Stream stream)
        {
            mSheet.SaveAsExcel(stream);
        }
    }
}
