/*
 * Builds an Excel export from a grid service. At export time it asks the service for a
 * QueryResult, using query settings from a replaceable factory, and passes the result to the xlsx
 * writer or the xls writer depending on the file extension, which the base class has already
 * validated.
 */
using System;
using System.IO;
using FendaVan.WebControls2;
using FendaVan.WebControls2.DFGrids;
using Forks.EnterpriseServices.SqlDoms;


namespace FendaVan.WebPluginFramework.Exports
{
    public class DFGridServiceExcelExporter : ExcelExporterBase, IExporter
    {
        private readonly IDFGridService mService;

        /// <summary>
        /// Defaults to a factory that selects every row; callers may swap it through
        /// CreateQuerySettings before Export to limit the range.
        /// </summary>
        private Func<QuerySettings> mCreateQuerySettings = CreateDefaultQuerySettings;
        public DFGridServiceExcelExporter(string filename, IDFGridService func)
            : base(filename)
        {
            mService = func;
        }

        public IDFGridService Service
        {
            get { return mService; }
        }

        private static QuerySettings CreateDefaultQuerySettings()
        {
            return new QuerySettings(SelectRange.All);
        }

        public Func<QuerySettings> CreateQuerySettings
        {
            get { return mCreateQuerySettings; }
            set { mCreateQuerySettings = value; }
        }

        public void Export(Stream stream)
        {
            if (Filename.EndsWith(".xlsx"))
            {
                QueryResultExcelXlsxExporter.Export(stream, 
                    Service.GetData(CreateQuerySettings()));
            }
            else
            {
                QueryResultExporter.Export(stream, Service.GetData(CreateQuerySettings()));
            }
        }
    }
}
