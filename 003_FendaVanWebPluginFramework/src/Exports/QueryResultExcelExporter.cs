/*
 * Exports an already computed QueryResult to Excel, choosing the xlsx writer when the name ends in
 * .xlsx and the xls writer otherwise; since the base class admits only those two extensions, the
 * else branch always means .xls.
 */
using System.IO;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebPluginFramework.Exports
{
    public class QueryResultExcelExporter : ExcelExporterBase, IExporter
    {
        public QueryResultExcelExporter(string filename, QueryResult result)
            : base(filename)
        {
            Result = result;
        }

        public QueryResult Result { get; private set; }

        public void Export(Stream stream)
        {
            if (Filename.EndsWith(".xlsx"))
            {
                QueryResultExcelXlsxExporter.Export(stream, Result);
            }
            else
            {
                QueryResultExporter.Export(stream, Result);
            }
            
        }
    }

    
}
