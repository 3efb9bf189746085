// Stand-in for Forks.EnterpriseServices.DBMaintains: export of query results and data transfer between databases.
using System;
using System.IO;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DBMaintains {

    public static class DBMaintainUtil {

        public static void ExportToExcel(LoadArguments args, Stream stream) {
            throw new NotImplementedException("DBMaintainUtil comes with the issue that runs the exports");
        }
    }

    /// <summary>The columns of a table, read from a query's reader.</summary>
    public class TableDef { }

    public class DQDataReaderParser {
        public DQDataReaderParser(IDQDataReader reader, bool flag) { throw new NotImplementedException("DBMaintains comes with the issue that runs the exports"); }
        public TableDef Parse(string tableName) { throw new NotImplementedException(); }
    }

    public interface ISqlUtil : IDisposable { }

    public class OleDbSqlUtil : ISqlUtil {
        public OleDbSqlUtil(string connectionString) { throw new NotImplementedException("DBMaintains comes with the issue that runs the exports"); }
        public void Dispose() { throw new NotImplementedException(); }
    }

    public class DQDataReaderDataSource {
        public DQDataReaderDataSource(IDQDataReader reader, TableDef table) { throw new NotImplementedException("DBMaintains comes with the issue that runs the exports"); }
    }

    public class DbTableDestination {
        public DbTableDestination(TableDef table, ISqlUtil sqlUtil, bool createTable) { throw new NotImplementedException("DBMaintains comes with the issue that runs the exports"); }
    }

    public class FastDataTransfer {
        public FastDataTransfer(DQDataReaderDataSource source, DbTableDestination destination) { throw new NotImplementedException("DBMaintains comes with the issue that runs the exports"); }
        public void Transfer() { throw new NotImplementedException(); }
    }
}

namespace Forks.EnterpriseServices.DBMaintains.ExcelWriters {

    public class ExcelWriter : IDisposable {
        public ExcelWriter(Stream stream) { throw new NotImplementedException("ExcelWriter comes with the issue that runs the exports"); }
        public void WriteValue(int row, int column, object value) { throw new NotImplementedException(); }
        public void WriteValueBold(int row, int column, object value) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
