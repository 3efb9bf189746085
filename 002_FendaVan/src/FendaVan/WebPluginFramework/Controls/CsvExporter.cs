/*
 * Feeds a DQueryDom to the base Exporter as a CSV file with the given name. An overload lets the
 * caller choose the text encoding.
 */
using FendaVan.WebPluginFramework.Exports;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Text;

namespace FendaVan.WebPluginFramework.Controls
{
    public class CsvExporter : Exporter
    {
        public void Export(string fileName, DQueryDom dom)
        {
            Export(new DQueryCsvExporter(fileName, dom));
        }

        public void Export(string fileName, DQueryDom dom, Encoding encoding)
        {
            Export(new DQueryCsvExporter(fileName, dom, encoding));
        }
    }
}
