// Stand-in for Forks.EnterpriseServices.DBMaintains: export of query results and data transfer between databases.
using System;
using System.IO;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DBMaintains {

    public static class DBMaintainUtil {

        /// <summary>The query's rows as a spreadsheet: the columns' prompts, then one line per row, then the sums in bold.</summary>
        public static void ExportToExcel(LoadArguments args, Stream stream) {
            var table = new DFDataAdapter(args).Fill();
            using (var excel = new ExcelWriters.ExcelWriter(stream)) {
                for (int col = 0; col < table.Columns.Count; col++) {
                    excel.WriteValueBold(0, col, table.Columns[col].Prompt);
                }
                int row = 0;
                foreach (var data in table.Rows) {
                    row++;
                    for (int col = 0; col < table.Columns.Count; col++) excel.WriteValue(row, col, ExcelWriters.ExcelWriter.FieldValue(table.Columns[col], data));
                }
                if (table.SumRow != null && args.SumColumns.Count > 0) {
                    row++;
                    foreach (var col in args.SumColumns) excel.WriteValueBold(row, col, ExcelWriters.ExcelWriter.FieldValue(table.Columns[col], table.SumRow));
                }
            }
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

    using System.Collections.Generic;
    using System.Linq;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using Forks.Utils.TypeDescs;

    /// <summary>
    /// Writes one sheet of cells (row and column from 0) as an Excel workbook (Office Open XML) into the stream when it is
    /// closed. Numbers stay numbers; other values are written as their text.
    /// </summary>
    public class ExcelWriter : IDisposable {

        private readonly Stream mStream;
        private readonly SortedDictionary<int, SortedDictionary<int, KeyValuePair<object, bool>>> mRows = new SortedDictionary<int, SortedDictionary<int, KeyValuePair<object, bool>>>();
        private bool mClosed;

        public ExcelWriter(Stream stream) {
            mStream = stream;
        }

        public void WriteValue(int row, int column, object value) {
            Write(row, column, value, false);
        }

        public void WriteValueBold(int row, int column, object value) {
            Write(row, column, value, true);
        }

        private void Write(int row, int column, object value, bool bold) {
            SortedDictionary<int, KeyValuePair<object, bool>> cells;
            if (!mRows.TryGetValue(row, out cells)) mRows.Add(row, cells = new SortedDictionary<int, KeyValuePair<object, bool>>());
            cells[column] = new KeyValuePair<object, bool>(value, bold);
        }

        /// <summary>A field's value in a cell: the number of a numeric field, else its text.</summary>
        public static object FieldValue(Forks.EnterpriseServices.DataForm.IDFField field, object owner) {
            switch (field.FieldType.UnWrapNullable().Kind) {
                case TypeKind.Int32: case TypeKind.Int64: case TypeKind.Short: case TypeKind.Decimal: case TypeKind.Double: case TypeKind.Float:
                    return field.GetValue(owner);
            }
            return field.ToDisplayString(owner);
        }

        /// <summary>Writes the workbook (once); the stream stays open.</summary>
        public void Close() {
            if (mClosed) return;
            mClosed = true;
            using (var buffer = new MemoryStream()) {
                using (var document = SpreadsheetDocument.Create(buffer, SpreadsheetDocumentType.Workbook)) {
                    var workbook = document.AddWorkbookPart();
                    workbook.Workbook = new Workbook();
                    workbook.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet(
                        new Fonts(new Font(), new Font(new Bold())),
                        new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 })),
                        new Borders(new Border()),
                        new CellFormats(new CellFormat(), new CellFormat { FontId = 1, ApplyFont = true }));
                    var sheetData = new SheetData();
                    foreach (var row in mRows) {
                        sheetData.Append(new Row(row.Value.Select(cell => NewCell(row.Key, cell.Key, cell.Value.Key, cell.Value.Value))) { RowIndex = (uint)row.Key + 1 });
                    }
                    var worksheet = workbook.AddNewPart<WorksheetPart>();
                    worksheet.Worksheet = new Worksheet(sheetData);
                    workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(worksheet), SheetId = 1, Name = "Sheet1" }));
                }
                buffer.WriteTo(mStream);
            }
        }

        private static Cell NewCell(int row, int column, object value, bool bold) {
            var cell = new Cell { CellReference = ColumnName(column) + (row + 1) };
            if (bold) cell.StyleIndex = 1;
            if (value == null) return cell;
            if (value is int || value is long || value is short || value is decimal || value is double || value is float) {
                cell.DataType = CellValues.Number;
                cell.CellValue = new CellValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            } else {
                cell.DataType = CellValues.InlineString;
                cell.InlineString = new InlineString(new Text(Convert.ToString(value)) { Space = SpaceProcessingModeValues.Preserve });
            }
            return cell;
        }

        /// <summary>A, B, ..., Z, AA, AB, ...</summary>
        private static string ColumnName(int column) {
            var name = "";
            for (column++; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        public void Dispose() {
            Close();
        }
    }
}
