/*
 * Exports a DQuery result as a dBASE table. The query runs in a domain session, and the reader's
 * schema becomes a table definition. The rows are then bulk-copied through the Jet OLE DB provider
 * into a .DBF file in an Exports folder beside the config folder. Finally that file is copied to
 * the caller's stream and deleted.
 */
using System;
using System.Data.OleDb;
using System.IO;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DBMaintains;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using Forks.Utils.Data;
using Forks.Utils.IO;


namespace FendaVan.WebPluginFramework.Exports
{
    public class DQueryDBaseExporter : IExporter
    {
        private readonly DQueryDom DQuery;
        private readonly string TblName;

        public DQueryDBaseExporter(DQueryDom dquery)
            : this(DateTime.Now.ToString("HHmmssff", System.Globalization.CultureInfo.InvariantCulture), dquery)
        {
        }

        public DQueryDBaseExporter(string tblName, DQueryDom dquery)
        {
            TblName = tblName;
            DQuery = dquery;
        }
        public string Filename
        {
            get { return TblName + ".DBF"; }
        }

        public string ContentType
        {
            get { return "application/octet-stream"; }
        }

        public void Export(Stream stream)
        {
            // Resolves to a sibling folder named Exports next to the config folder; the Jet dBASE
            // provider treats this folder as the database and each table as one .DBF file in it.
            var outputFolder = Path.Combine(Wpf.Settings.ConfigFolder, ".."+ Path.DirectorySeparatorChar +
                "Exports");
            var fullname = doExport(DQuery, outputFolder);

            // When the expected file is missing, the export is abandoned with a WpfException whose
            // message ends with the expected path.
            if (!FS.FileExists(fullname))
            {
                throw new WpfException("因为没有数据，导出操作被取消" + fullname);
            }
            FileUtil.CopyStream(FS.OpenRead(fullname, false), stream);
            FileUtil.SafeDelete(fullname);
        }

        private static string doExport(DQueryDom dquery, string dbPath)
        {
            var tblName = StringUtil.CreateAsciiRandomString(6);
            using (IDmoSession s = Dmo.NewSession())
            using (IDQDataReader r = s.ExecuteReader(dquery))
            {
                TableDef tableDef = new DQDataReaderParser(r, true).Parse(tblName);
                using (ISqlUtil destSqlUtil = new OleDbSqlUtil(CreatedBaseConString(dbPath)))
                {
                    DQDataReaderDataSource dataSource = new DQDataReaderDataSource(r, tableDef);
                    DbTableDestination dataDestination = new DbTableDestination(tableDef, destSqlUtil, true);
                    var action = new FastDataTransfer(dataSource, dataDestination);
                    action.Transfer();
                }

            }     
            return Path.Combine(dbPath, tblName + ".DBF");
            
        }

        private static string CreatedBaseConString(string dbPath)
        {
            var ocsb = new OleDbConnectionStringBuilder();
            ocsb.DataSource = dbPath;
            ocsb.Provider = "Microsoft.Jet.OLEDB.4.0";
            ocsb.Add("Extended Properties", "DBASE 5.0");
            return ocsb.ToString();
        }
    }

}
