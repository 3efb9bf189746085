/*
 * Holds the file name and content type shared by the Excel exporters, rejecting any name whose
 * extension is not exactly .xls or .xlsx.
 */
using System.IO;

namespace FendaVan.WebPluginFramework.Exports
{
    public abstract class ExcelExporterBase
    {
        private readonly string mFilename;

        protected ExcelExporterBase(string filename)
        {

            var ext = Path.GetExtension(filename);
            // The comparison is case-sensitive, so Report.XLSX throws.
            if (ext != ".xls" && ext != ".xlsx")
            {
                throw new WpfException("{0}没有用xls和xlsx作为扩展名", filename);
            }
            else
            {
                mFilename = filename;
            }
        }

        public string Filename
        {
            get { return mFilename; }
        }

        public string ContentType
        {
            get { return "application/vnd.ms-excel"; }
        }
    }
}
