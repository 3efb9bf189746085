/*
 * Writes a QueryResult to a stream as a single-sheet .xlsx workbook using the Open XML SDK. Export
 * buffers the output in memory, and doExport builds the package: a fixed stylesheet, header rows,
 * one row per data item and an optional totals row. GetExportedFields supplies the columns. It
 * drops fields that the grid settings hide and orders the rest by the grid's column order. Prompts
 * containing '|' can produce a two-level header with merged cells, and every cell gets an A1-style
 * reference computed from zero-based row and column indices.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using System.IO;

using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using System.IO.Packaging;
using DocumentFormat.OpenXml;
using FendaVan.WebControls2.DFGrids;
using System.Linq.Expressions;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.TypeDescs;
using Forks.Utils;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebPluginFramework.Exports {
  /// <summary>
  /// Holds no instance state; every member is static, and the only shared data is the column-letter
  /// table.
  /// </summary>
  internal class QueryResultExcelXlsxExporter {

    /// <summary>
    /// Position and span of one header cell in the two-row header. RowIndex and ColIndex are
    /// zero-based, and spans count cells including the start cell, so a span of 1 means no merge.
    /// </summary>
    private class _MergeCellInfo {
      public string Text { get; set; }
      public int ColIndex { get; set; }
      public int RowIndex { get; set; }
      public int ColSpan { get; set; }
      public int RowSpan { get; set; }
    }

    /// <summary>
    /// Keeps fields in data.DFInfo.Fields order, minus those matched by name to an invisible grid
    /// column. When a grid set exists, the remaining fields are then sorted by the position of the
    /// column whose Name equals the field's Prompt.
    /// </summary>
    static private List<IDFField> GetExportedFields(QueryResult data) {
      List<IDFField> exportedFields = new List<IDFField>();

      foreach (var field in data.DFInfo.Fields) {
        if (InVisible(data, field)) {
          continue;
        }

        exportedFields.Add(field);
      }

      if (data.GridSet == null) {
        return exportedFields;
      }

      var tempList = new List<IDFField>(exportedFields.Count);

      foreach (var field in exportedFields) {
        tempList.Add(field);
      }

      // A prompt with no matching column gets index 0, so it sorts together with the first grid
      // column. List.Sort does not preserve the original order of such ties.
      tempList.Sort((x, y) => {
        int xIndex = GetColSequence(x.Prompt, data.GridSet);
        int yIndex = GetColSequence(y.Prompt, data.GridSet);

        return xIndex.CompareTo(yIndex);
      });

      exportedFields.Clear();

      foreach (var field in tempList) {
        exportedFields.Add(field);
      }

      return exportedFields;
    }

    /// <summary>
    /// Returns the index of the first column whose name equals the prompt. It returns 0 when
    /// nothing matches or gridSet is null, so 0 cannot tell "first column" apart from "not found".
    /// </summary>
    static private int GetColSequence(string prompt, IList<DFGridColumnSet> gridSet) {
      if (gridSet != null) {

        foreach (var column in gridSet) {
          if (column.Name == prompt) return gridSet.IndexOf(column);
        }
      }
      return 0;
    }

    /// <summary>
    /// A field is hidden only when some grid column both matches its Prompt and is flagged
    /// InVisible; with no grid set, every field is exported.
    /// </summary>
    static private bool InVisible(QueryResult data, IDFField field) {
      if (data.GridSet != null && data.GridSet.Any(set => set.InVisible && set.Name == field.Prompt)) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Falls back to the header itself when there is no grid set, no matching column, or the match
    /// has an empty Alias.
    /// </summary>
    static private string GetHeaderAlias(QueryResult data, string header) {
      if (data.GridSet != null) {
        var set = data.GridSet.FirstOrDefault(x => x.Name == header);
        if (set != null && !string.IsNullOrEmpty(set.Alias)) return set.Alias;
      }
      return header;
    }

    /// <summary>
    /// doExport opens the package read-write, which needs a seekable stream. Building into a
    /// MemoryStream and copying afterwards lets the caller pass a forward-only output stream.
    /// </summary>
    internal static void Export(System.IO.Stream stream, QueryResult data) {
      using (MemoryStream stream2 = new MemoryStream()) {
        doExport(stream2, data);

        // Rewinds the buffer; otherwise CopyTo would start at the end of what was written and copy
        // nothing.
        stream2.Seek(0, SeekOrigin.Begin);

        stream2.CopyTo(stream);
      }
    }
    /// <summary>
    /// Maps 0..25 to the letters A..Z. GetCellReference combines at most two of them, so column
    /// indices 0 through 701 (A to ZZ) resolve and larger ones raise a missing-key error.
    /// </summary>
    static Dictionary<int, string> colnames = CreateColNames();
    private static Dictionary<int, string> CreateColNames() {

      Dictionary<int, string> dic = new Dictionary<int, string>(32);

      int i = 0;
      for (char a = 'A'; a <= 'Z'; a++) {
        dic.Add(i++, a.ToString());
      }
      return dic;
    }

    /// <summary>
    /// Builds the two cell formats the sheet uses: index 0 is the default, and index 1 applies
    /// custom number format 176, a date-time pattern. The single font, fill and border entries give
    /// FontId, FillId and BorderId 0 something to point at.
    /// </summary>
    static Stylesheet CreateStylesheet() {
      Stylesheet ss = new Stylesheet();

      var nums = new NumberingFormats();

      ss.Append(nums);

      var format = new NumberingFormat();
      // SpreadsheetML reserves IDs below 164 for built-in number formats, so custom ones start
      // above that.
      format.NumberFormatId = UInt32Value.FromUInt32(176);
      format.FormatCode = StringValue.FromString(@"yyyy-m-d h:mm");
      nums.Append(format);

      Fonts fts = new Fonts();

      ss.Append(fts);

      fts.Append(new Font());

      Fills fills = new Fills();

      ss.Append(fills);

      fills.Append(new Fill());

      Borders borders = new Borders();

      ss.Append(borders);

      borders.Append(new Border());

      CellStyleFormats csfs = new CellStyleFormats();

      ss.Append(csfs);

      csfs.Append(new CellFormat {
        NumberFormatId = 0,
        FontId = 0,
        FillId = 0,
        BorderId = 0
      });

      CellFormats cfs = new CellFormats();

      ss.Append(cfs);

      CellFormat cf = new CellFormat();
      cf.FormatId = 0;
      cf.FontId = 0;
      cf.FillId = 0;
      cf.BorderId = 0;

      cfs.Append(cf);

      CellFormat cf2 = new CellFormat();
      cf2.FontId = 0;
      cf2.FillId = 0;
      cf2.BorderId = 0;
      cf2.FormatId = 0;
      cf2.NumberFormatId = 176;
      cf2.ApplyNumberFormat = true;

      cfs.Append(cf2);


      return ss;
    }
    /// <summary>
    /// Order matters here. Row references assume the header rows are written first, then the data
    /// rows, then the totals row, with headerRowCount carrying the number of header rows forward.
    /// </summary>
    static private void doExport(System.IO.Stream stream, QueryResult data) {
      Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);

      SpreadsheetDocument spreadsheet = SpreadsheetDocument.Create(package, SpreadsheetDocumentType.Workbook);

      WorkbookPart workbookPart = spreadsheet.AddWorkbookPart();

      workbookPart.Workbook = new Workbook();


      WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();


      SheetData sheetData = new SheetData();
      MergeCells mergeCells = new MergeCells();

      WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();

      stylesPart.Stylesheet = CreateStylesheet();

      stylesPart.Stylesheet.Save();

      Sheets sheets = workbookPart.Workbook.AppendChild(new Sheets());

      // Ties the sheet to its worksheet part through the part's relationship ID rather than an
      // object reference.
      Sheet sheet = new Sheet() { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Sheet1" };

      sheets.Append(sheet);

      List<IDFField> exportedFields = GetExportedFields(data);

      string[] headers = exportedFields.Select(item => item.Prompt).ToArray();

      int headerRowCount = 0;
      int rowIndex = 0;

      // Writes one or two header rows and sets headerRowCount to 1 or 2 to match.
      AddHeaderRow(sheetData, mergeCells, headers, ref headerRowCount);

      // Attaches the mergeCells element only when it has children, so no empty element is written;
      // it follows sheetData, as the worksheet schema orders them.
      if (mergeCells.ChildElements.Any()) {
        worksheetPart.Worksheet = new Worksheet(sheetData, mergeCells);
      }
      else {
        worksheetPart.Worksheet = new Worksheet(sheetData);
      }

      // Data rows go into the same sheetData instance the worksheet already holds. References are
      // offset by the header rows: with two header rows, item 0 lands in Excel row 3.
      for (rowIndex = 0; rowIndex < data.Data.Count; rowIndex++) {
        var dataItem = data.Data[rowIndex];

        Row rowData = sheetData.AppendChild(new Row());

        int columnIndex = 0;
        foreach (IDFField field in exportedFields) {

          Cell cell = rowData.AppendChild(new Cell());

          SetCellValue(dataItem, field, cell);

          SetCellReference(cell, headerRowCount + rowIndex, columnIndex++);

        }

      }

      // rowIndex now equals data.Data.Count, so the totals row sits right after the last data row.
      // For example, one header row and five items put it at index 6, which is Excel row 7.
      if (data.SumData != null) {
        Row sumRow = sheetData.AppendChild(new Row());
        int columnIndex = 0;
        foreach (IDFField field in exportedFields) {

          Cell cell = sumRow.AppendChild(new Cell());

          SetCellValue(data.SumData, field, cell);

          SetCellReference(cell, headerRowCount + rowIndex, columnIndex++);

        }
        // If the first column has no total value, it is filled with a fixed text label instead.
        var sumCell = sumRow.FirstChild as Cell;
        if (sumCell.CellValue == null) {
          sumCell.DataType = CellValues.String;
          sumCell.CellValue = new CellValue("合计");
        }
      }

      workbookPart.Workbook.Save();
      spreadsheet.Close();
    }

    /// <summary>
    /// Uses a two-row header only if at least one prompt splits on '|' into several non-empty parts
    /// and none splits into three or more. Otherwise every prompt, '|' included, is written as-is
    /// into a single row. rowIndex is advanced by the number of header rows written.
    /// </summary>
    private static void AddHeaderRow(SheetData sheetData, MergeCells mergeCells, string[] headerTextList, ref int rowIndex) {
      IEnumerable<string[]> splittedHeader = headerTextList.Select(item => item.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)).Where(item => item.Length > 1);

      bool twoRows = splittedHeader.Any() && splittedHeader.All(item => item.Length < 3);
      if (twoRows) {

        AddHeaderMergeCellsRow(sheetData, mergeCells, headerTextList, ref rowIndex);
      }
      else {

        int columnIndex = 0;

        Row rowData = sheetData.AppendChild(new Row());

        foreach (string headerText in headerTextList) {
          Cell cell = rowData.AppendChild(new Cell());

          cell.CellValue = new CellValue(headerText);
          cell.DataType = CellValues.String;   // 设置数据类型

          SetCellReference(cell, rowIndex, columnIndex++);

        }

        rowIndex++;
      }
    }

    /// <summary>
    /// Example: prompts Name, Sales|Q1, Sales|Q2 and Cost|Q1 give upper cells Name at A1 merged
    /// A1:A2, Sales at B1 merged B1:C1 and Cost at D1. The lower cells Q1, Q2 and Q1 go to B2, C2
    /// and D2, and positions covered by a merge get no cell.
    /// </summary>
    private static void AddHeaderMergeCellsRow(SheetData sheetData, MergeCells mergeCells, string[] headerTextList, ref int rowIndex) {
      List<_MergeCellInfo> upperRowHeaders = new List<_MergeCellInfo>();
      List<_MergeCellInfo> lowerRowHeaders = new List<_MergeCellInfo>();

      int columnIndex = 0;

      foreach (string headerText in headerTextList) {
        var splittedHeaderText = headerText.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if (splittedHeaderText.Length == 1) {
          upperRowHeaders.Add(new _MergeCellInfo() { Text = splittedHeaderText[0], ColIndex = columnIndex, RowIndex = rowIndex, ColSpan = 1, RowSpan = 2 });
        }
        else if (splittedHeaderText.Length == 2) {
          // Only a group name equal to the immediately preceding upper cell widens that cell, so a
          // group split by another column appears as two separate upper cells. columnIndex > 0
          // ensures the list already has an entry.
          if (columnIndex > 0 && upperRowHeaders[upperRowHeaders.Count - 1].Text == splittedHeaderText[0]) {
            upperRowHeaders[upperRowHeaders.Count - 1].ColSpan++;
          }
          else {
            upperRowHeaders.Add(new _MergeCellInfo() { Text = splittedHeaderText[0], ColIndex = columnIndex, RowIndex = rowIndex, ColSpan = 1, RowSpan = 1 });
          }
          lowerRowHeaders.Add(new _MergeCellInfo() { Text = splittedHeaderText[1], ColIndex = columnIndex, RowIndex = rowIndex + 1, ColSpan = 1, RowSpan = 1 });
        }
        else {
          // Reached by three or more parts, and also by an empty or all-'|' prompt, which splits
          // into zero parts.
          throw new Exception(@"不支持多层分组");
        }

        columnIndex++;
      }

      Row rowData1 = sheetData.AppendChild(new Row());

      foreach (var cellInfo in upperRowHeaders) {
        Cell cell = rowData1.AppendChild(new Cell());

        cell.CellValue = new CellValue(cellInfo.Text);
        cell.DataType = CellValues.String;

        SetMergeCellReference(mergeCells, cell, cellInfo);
      }

      Row rowData2 = sheetData.AppendChild(new Row());

      foreach (var cellInfo in lowerRowHeaders) {
        Cell cell = rowData2.AppendChild(new Cell());

        cell.CellValue = new CellValue(cellInfo.Text);
        cell.DataType = CellValues.String;

        SetMergeCellReference(mergeCells, cell, cellInfo);
      }

      // Two header rows were written, so data starts two rows lower.
      rowIndex += 2;
    }

    /// <summary>
    /// The cell always gets its top-left reference. A MergeCell range is added only when the span
    /// exceeds one cell; for example, ColSpan 2 at row 0, column 1 gives B1:C1.
    /// </summary>
    private static void SetMergeCellReference(MergeCells mergeCells, Cell cell, _MergeCellInfo cellInfo) {
      SetCellReference(cell, cellInfo.RowIndex, cellInfo.ColIndex);

      if (cellInfo.ColSpan == 1 && cellInfo.RowSpan == 1) return;

      MergeCell mergeCell = new MergeCell();
      mergeCell.Reference = GetCellReference(cellInfo.RowIndex, cellInfo.ColIndex) + ":" + GetCellReference(cellInfo.RowIndex + cellInfo.RowSpan - 1, cellInfo.ColIndex + cellInfo.ColSpan - 1);
      mergeCells.Append(mergeCell);
    }

    private static void SetCellReference(Cell cell, int rowIndex, int colIndex) {
      cell.CellReference = GetCellReference(rowIndex, colIndex);
    }

    /// <summary>
    /// Converts zero-based indices to an A1 reference: (0,0) is A1, and column 27 gives colnames[0]
    /// + colnames[1] = AB, so row 4, column 27 is AB5.
    /// </summary>
    private static string GetCellReference(int rowIndex, int colIndex) {
      string colName = string.Empty;

      if (colIndex >= 26) {
        colName = colnames[colIndex / 26 - 1] + colnames[colIndex % 26];
      }
      else {
        colName = colnames[colIndex];
      }

      string cellReference = colName + (rowIndex + 1);
      return cellReference;
    }

    /// <summary>
    /// Picks the cell type from the field's type kind with Nullable unwrapped. A null value leaves
    /// the cell with a type but no CellValue, so it shows as empty.
    /// </summary>
    private static void SetCellValue(object rowData, IDFField field, Cell cell) {

      TypeKind type = field.FieldType.UnWrapNullable().Kind;
      object val = field.GetValue(rowData);

      switch (type) {
        // Stores dates as display text rather than serial numbers, with StyleIndex 1 from
        // CreateStylesheet.
        case TypeKind.DATE:
          cell.DataType = CellValues.String;
          var dt2 = val as DateTime?;

          if (dt2.HasValue) {
            cell.StyleIndex = 1;
            cell.CellValue = new CellValue(field.ValueToDisplayString(dt2.Value));
          }
          break;


        case TypeKind.BOOLEAN:
          cell.DataType = CellValues.String;
          var bVal = val as bool?;
          if (bVal.HasValue) {
            cell.CellValue = new CellValue(field.ValueToDisplayString(bVal.Value));
          }
          break;


        case TypeKind.Money:
          var money = val as IMoney;
          // A plain decimal under a Money field has no IMoney wrapper, so it is written like an
          // INT or DECIMAL value.
          if(money == null && val != null && val.GetType() == typeof(decimal)) {
            goto case TypeKind.INT;
          }
          cell.DataType = CellValues.Number;
          if(money != null) {
            cell.CellValue = new CellValue(money.Value.ToString());
          }
          break;

        case TypeKind.INT:
        case TypeKind.DECIMAL:
          cell.DataType = CellValues.Number;
          if (val != null) {
            cell.CellValue = new CellValue(val.ToString());
          }
          break;
        // Keeps the number only when its display text equals its plain ToString. For example, a
        // double shown as 1,234.50 rather than 1234.5 becomes a text cell holding the display
        // form.
        case TypeKind.LONG:
        case TypeKind.DOUBLE:
        case TypeKind.FLOAT:
        case TypeKind.ENUM:
          cell.DataType = CellValues.Number;
          if (val != null) {
            var numVal = val.ToString();
            var strVal = field.ToDisplayString(rowData);
            if (numVal == strVal) {
              cell.CellValue = new CellValue(val.ToString());
            }
            else {
              cell.DataType = CellValues.String;
              cell.CellValue = new CellValue(strVal);
            }
          }
          break;

        // Other kinds use the field's display text for the whole row object rather than
        // ValueToDisplayString on the raw value.
        default:
          cell.DataType = CellValues.String;
          if (val != null) {
            cell.CellValue = new CellValue(field.ToDisplayString(rowData));
          }
          break;
      }

    }

  }
}
