/*
 * Base class for bands that render row data as HTML tables split into pages. Each CreateControls
 * call builds one physical page: it makes BandCols side-by-side tables through CreatePageControl,
 * each taking the next slice of rows from a shared start index, and then moves the page counter
 * on. A subclass supplies the column count, header, detail rows and sum cells. This class adds
 * leading skipped rows, blank filler rows, row grouping, a sum row with an optional
 * amount-in-words row, grid-line styling, widths, row heights and the optional turn by 90 degrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebControls2;
using System.Web.UI.WebControls;
using System.Diagnostics.Contracts;
using Forks.Utils;
using System.Drawing;
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
    public abstract class ListBand:Band {

        /// <summary>
        /// Number of data items; SkipRows blank rows are added on top of this for paging.
        /// </summary>
        protected abstract int TotalCount { get; }

        private Unit mRowHeight;
        private List<Unit> mColumnWidths = null;
        /// <summary>
        /// Zero-based index of the page being built; it goes up by one after each CreateControls
        /// call.
        /// </summary>
        private int mCurrentPage = 0;
        /// <summary>
        /// Index of the next row slot to render, skipped slots included. It only grows, carrying
        /// the position from one band column and page to the next.
        /// </summary>
        private int mStartIndex = 0;
        private Dictionary<string, object> _CustomSumValues;

        public Dictionary<string, object> CustomSumValues {
            get { return _CustomSumValues; }
            set { _CustomSumValues = value; }
        }

        /// <summary>
        /// Returns false when no dictionary is set or the name is missing, so the caller falls back
        /// to a computed sum.
        /// </summary>
        public bool TryGetCustomSum(string name, out object obj) {
            if (CustomSumValues == null || !CustomSumValues.ContainsKey(name)) {
                obj = null;
                return false;
            }
            obj = CustomSumValues[name];
            return true;
        }

        private int mRowsPerPage = 10;

        protected ListBand(int bandCols, GridLineOptions gridLine) {

            // Values below 1 become 1, e.g. 0 gives one band column; the BandCols setter itself
            // does not clamp.
            this.BandCols = Math.Max(bandCols, 1);
            this.GridLine = gridLine;
        }

        #region 报表定制属性


        private WrapMode _WrapMode;
        
        public WrapMode WrapMode {
            get { return _WrapMode; }
            set { _WrapMode = value; }
        }


        private bool _EnableRowGroup = false;
        /// <summary>
        /// 是否启用行分组功能
        /// </summary>
        public bool EnableRowGroup {
            get { return _EnableRowGroup; }
            set { _EnableRowGroup = value; }
        }

        private int _BandCols = 1;
        /// <summary>
        /// 将报表一横分为几份输出
        /// </summary>
        public int BandCols {
            get { return _BandCols; }
            set { _BandCols = value; }
        }

        private SumDisplayMode _SumDisplayMode;
        /// <summary>
        /// 合计显示模式
        /// </summary>
        public SumDisplayMode SumDisplayMode {
            get { return _SumDisplayMode; }
            set { _SumDisplayMode = value; }
        }

        /// <summary>
        /// Set takes points. Get returns the stored Unit's number whatever its unit type, and 0 for
        /// an unset height.
        /// </summary>
        public int RowHeight {
            get { return (int)GetRowHeight().Value; }
            set { SetRowHeight(Unit.Point(value)); }
        }

        internal void SetRowHeight(Unit height) {
            mRowHeight = height;
        }
        internal Unit GetRowHeight() {
            return mRowHeight;
        }

        private int _SkipRows = 0;

        public int SkipRows {
            get { return _SkipRows; }
            set { _SkipRows = value; }
        }

        private Unit _Width = Unit.Empty;

        internal Unit Width {
            get { return _Width; }
            set { _Width = value; }
        }

        internal List<Unit> ColumnWidths {
            get {
                if (mColumnWidths == null) mColumnWidths = new List<Unit>();
                return mColumnWidths;
            }
        }

        /// <summary>
        /// Pads with empty widths up to the index: setting index 2 on an empty list gives [Empty,
        /// Empty, width]. Empty entries leave their cells unstyled.
        /// </summary>
        public void SetColumnWidth(int colIndex, Unit width) {
            while (colIndex >= ColumnWidths.Count) //确保下标可取到
                ColumnWidths.Add(Unit.Empty);
            ColumnWidths[colIndex] = width;
        }
        #endregion

        #region 分页支持
        internal bool HasMorePages {
            get {
                // Compares the slots used by the pages already built with all slots. With
                // RowsPerPage 10, BandCols 2 and 25 slots, it is still true after the first page
                // (20 < 25) and false after the second (40 >= 25).
                return RowsPerPage * mCurrentPage * BandCols < this.RealTotalCount;
            }
        }

        /// <summary>
        /// Ceiling division for a non-negative a and a positive b, e.g. PageDiv(25, 10) is 3.
        /// </summary>
        private static int PageDiv(int a, int b) {
            return (a + b - 1) / b;
        }

        /// <summary>
        /// 本Band显示共需要几页
        /// </summary>
        internal int PageCount {
            // Counts single-table pages; with BandCols above 1 several of them share one physical
            // page.
            get { return PageDiv(RealTotalCount, this.RowsPerPage); }
        }

        internal PageNo CurrentPage {
            get {
                // Total counts physical pages: 25 slots, 10 per page and 2 band columns give a
                // PageCount of 3 and a Total of 2.
                return new PageNo(mCurrentPage, PageDiv(this.PageCount, BandCols));
            }
        }

        public int RowsPerPage {
            get { return mRowsPerPage; }
            set { mRowsPerPage = value; }
        }

        private bool _FillWithBlankRow = false;

        /// <summary>
        /// 是否用空行补满页
        /// </summary>
        public bool FillWithBlankRow {
            get { return _FillWithBlankRow; }
            set { _FillWithBlankRow = value; }
        }

        private GridLineOptions _GridLine;

        public GridLineOptions GridLine {
            get { return _GridLine; }
            set { _GridLine = value; }
        }

        #endregion

        #region  控件创建


        /// <summary>
        /// Skipped rows take slots like data rows, so they shift every page boundary.
        /// </summary>
        private int RealTotalCount {
            get {
                return TotalCount + SkipRows;
            }
        }

        private bool _SumEnabled = false;

        /// <summary>
        /// 是否需要生成合计行
        /// </summary>
        protected bool SumEnabled {
            get { return _SumEnabled; }
            set { _SumEnabled = value; }
        }

        private bool _OnlySumCurrentPage = false;

        /// <summary>
        /// 仅合计本页
        /// </summary>
        public bool OnlySumCurrentPage {
            get { return _OnlySumCurrentPage; }
            set { _OnlySumCurrentPage = value; }
        }

        /// <summary>
        /// Index into the sum row's cells, not a column index; 0 turns the amount-in-words row off.
        /// </summary>
        private int _AmountInWordsColIndex = 0;
        /// <summary>
        /// 返回所在行的某列具体结果项（该列应为数值类列，将把该数值转化为对应的中文金额）的下标
        /// </summary>
        public int AmountInWordsColIndex {
            get { return _AmountInWordsColIndex; }
            set { _AmountInWordsColIndex = value; }
        }


        private string _AmountInWordsType = null;
        /// <summary>
        /// 存储设置的币制类型
        /// </summary>
        public string AmountInWordsType {
            get { return _AmountInWordsType; }
            set { _AmountInWordsType = value; }
        }

        /// <summary>
        /// The label cell is made only at the first sum column and spans the columns before it. If
        /// the first sum column is 3, the label spans 3 columns and that column's sum sits in cell
        /// 1. Non-sum columns after that get empty cells, and sum cells use the band font merged
        /// with bold.
        /// </summary>
        private HtmlTableRow CreateSumRow() {
            HtmlTableRow sumRow = new HtmlTableRow();
            for (int colCount = 0; colCount < ColumnCount; colCount++) {
                if (IsSumColumn(colCount)) {
                    if (sumRow.Cells.Count == 0) {
                        HtmlTableCell sumCell1 = CreateCell();
                        sumCell1.InnerText = "合 计";
                        sumCell1.Align = "center";
                        sumCell1.ColSpan = colCount;
                        sumRow.Cells.Add(sumCell1);
                    }
                    HtmlTableCell sumCell = CreateSumCell(colCount);
                    sumCell.Attributes["style"] = FontUtil.BuildCss(Forks.Drawing.Font.Merge(this.Font, new Forks.Drawing.Font(FontStyles.Bold)));
                    sumRow.Cells.Add(sumCell);
                }
                else if (sumRow.Cells.Count > 0) {
                    HtmlTableCell sumCell = CreateCell();
                    sumCell.InnerHtml = "&nbsp;";
                    sumRow.Cells.Add(sumCell);
                }
            }
            SetRowHeight(sumRow);
            return sumRow;
        }

        private HtmlTableRow CreateAmountInWordsRow(HtmlTableRow sumRow) {
            HtmlTableRow amountInWordsRow = new HtmlTableRow();
            // The label spans up to the first sum column and the text cell takes the rest: 6
            // columns with the first sum at column 3 split 3 and 3.
            int colSpan = GetColSpan();
            // 第一格合并多个列
            HtmlTableCell textCell = CreateCell();
            textCell.InnerText = "金额（大写）";
            textCell.Align = "center";
            textCell.ColSpan = colSpan;
            amountInWordsRow.Cells.Add(textCell);
            // “中文金额”只占一格
            textCell = CreateCell();
            textCell.ColSpan = ColumnCount - colSpan;
            textCell.InnerText = GetAmountInWords(sumRow);
            amountInWordsRow.Cells.Add(textCell);
            // 设置行高
            SetRowHeight(amountInWordsRow);
            // 返回行对象
            return amountInWordsRow;
        }

        /// <summary>
        /// Reads the shown sum text back from the sum row, so text that decimal.TryParse rejects
        /// gives an empty string. An index outside 1 to the cell count minus one also gives an
        /// empty string.
        /// </summary>
        private string GetAmountInWords(HtmlTableRow row) {
            if ((AmountInWordsColIndex >= row.Cells.Count) || (AmountInWordsColIndex <= 0)) return string.Empty;
            decimal amount;
            if (decimal.TryParse(row.Cells[AmountInWordsColIndex].InnerText, out amount)) {
                // "USD" uses its own converter plus a currency prefix; every other type, null
                // included, uses Decimal2CNum.
                if (AmountInWordsType == "USD")
                    return "美元" + Converter.Decimal2CNum4USD(amount);
                else
                    return Converter.Decimal2CNum(amount);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first sum column's index, or 1 when no column is summed.
        /// </summary>
        private int GetColSpan() {
            for (int colCount = 0; colCount < ColumnCount; colCount++) {
                if (IsSumColumn(colCount)) return colCount;
            }
            return 1;
        }

        /// <summary>
        /// Builds one physical page per call and then moves the page counter on.
        /// </summary>
        internal sealed override Control CreateControls(BillReport report) {
            HtmlTable pageTable;
            if (BandCols > 1) {
                HtmlTableRow tr = new HtmlTableRow();
                for (int i = 0; i < BandCols; i++) {
                    HtmlTableCell td = CreateCell();
                    td.VAlign = "top";
                    // Integer percentage, e.g. 3 band columns get 33% each.
                    td.Width = (100 / this.BandCols).ToString() + "%";
                    // Band columns fill from left to right, and each takes the next slice of rows
                    // because mStartIndex carries over.
                    td.Controls.Add(CreatePageControl(report, i));
                    tr.Cells.Add(td);
                }
                pageTable = new HtmlTable();
                if (Width != Unit.Empty) {
                    pageTable.Width = Width.ToString();
                }
                else if (ColumnWidths == null || ColumnWidths.Count == 0) {
                    pageTable.Width = "100%";
                }
                pageTable.Rows.Add(tr);
            }
            else
                pageTable = CreatePageControl(report, 0);

            // Done only after all band columns are built, so CurrentPage stays the same for each
            // of them.
            mCurrentPage++;
            return pageTable;
        }

        private HtmlTable CreatePageControl(BillReport report, int bandColIndex) {
            // Runs before each band column, so per-page column state such as line numbers restarts
            // for every table.
            OnNewPage();

            HtmlTable table = new HtmlTable();
            if (Width != Unit.Empty) {
                table.Width = Width.ToString();
            }
            else if (ColumnWidths == null || ColumnWidths.Count == 0) {
                table.Width = "100%";
            }
            table.Style.Add(HtmlTextWriterStyle.BorderCollapse, "collapse");
            // The border set here is changed by the NoVerticalLine branch below, which also
            // removes the outer side borders.
            if ((GridLine & GridLineOptions.None) == 0) {
                table.Border = 1;
                table.BorderColor = "black";
            }
            if ((GridLine & GridLineOptions.NoVerticalLine) != 0) {
                if ((GridLine & GridLineOptions.NoDetailLine) != 0) {
                    table.Border = 2;
                }
                table.Style.Add("border-left", "none");
                table.Style.Add("border-right", "none");
            }
            if ((GridLine & GridLineOptions.NoHeader) == 0) {
                HtmlTableRow header = CreateHeaderRow();
                SetRowHeight(header);
                table.Rows.Add(header);
            }

            // The report's paging band puts RowsPerPage rows in each table. Any other band spreads
            // all its rows over its band columns on one page, e.g. 25 slots in 2 columns give 13
            // per table.
            int pageRows = IsPagingBand(report) ? this.RowsPerPage : ListBand.PageDiv(RealTotalCount, BandCols);
            int end = Math.Min(mStartIndex + pageRows, RealTotalCount);
            List<HtmlTableRow> trs = new List<HtmlTableRow>();
            while (mStartIndex < end) {
                // Slots before SkipRows are blank, and later slots map to the data index minus
                // SkipRows: with SkipRows 2, slot 5 shows item index 3.
                if (mStartIndex < SkipRows) {
                    table.Rows.Add(CreateBlankRow());
                }
                else {
                    HtmlTableRow tr = CreateDetailRow(mStartIndex - SkipRows);
                    trs.Add(tr);
                    SetRowHeight(tr);
                    table.Rows.Add(tr);
                }
                mStartIndex++;
            }
            // Only detail rows take part in grouping, so the leading blank rows are never merged.
            if (EnableRowGroup)
                DFGrid.SetRowGroup(trs.ToArray(), (a, b) => a.InnerText == b.InnerText, 0);

            if (FillWithBlankRow) {
                // Rows.Count includes the header row. With a header, 7 detail rows and pageRows
                // 10, the loop adds rows at 8, 9 and 10, giving 10 body rows.
                for (int i = table.Rows.Count; i <= pageRows; i++) {
                    table.Rows.Add(CreateBlankRow());
                }
            }
            if (SumEnabled) {
                HtmlTableRow sumRow = CreateSumRow();
                // EveryPage puts the sum row under every table. Otherwise it appears once, under
                // the last band column of the last physical page.
                if (this.SumDisplayMode == SumDisplayMode.EveryPage) {
                    table.Rows.Add(sumRow);
                    if (AmountInWordsColIndex != 0) table.Rows.Add(CreateAmountInWordsRow(sumRow));
                }
                else {
                    PageNo pn = CurrentPage;
                    // CurNo is zero-based, so CurNo + 2 > Total holds only on the last page, e.g.
                    // CurNo 1 of Total 2.
                    if ((pn.CurNo + 2 > pn.Total) && (bandColIndex + 1 == BandCols)) {
                        table.Rows.Add(sumRow);
                        if (AmountInWordsColIndex != 0) table.Rows.Add(CreateAmountInWordsRow(sumRow));
                    }
                }
            }
            // The turn comes last, after the sum rows are in place.
            if (Turn90) {
                table = TableUtil.Turn90(table);
            }
            return table;
        }

        private bool _Turn90 = false;

        public bool Turn90 {
            get { return _Turn90; }
            set { _Turn90 = value; }
        }

        protected virtual void OnNewPage() { }

        /// <summary>
        /// Applies the band row height only when one was set.
        /// </summary>
        private void SetRowHeight(HtmlControl tr) {
            Unit height = this.GetRowHeight();
            if (!height.IsEmpty) tr.Style.Add(HtmlTextWriterStyle.Height, height.ToString());
        }

        /// <summary>
        /// Filler cells are created directly, so they get no font style or column width.
        /// </summary>
        private HtmlTableRow CreateBlankRow() {
            HtmlTableRow tr = new HtmlTableRow();
            SetRowHeight(tr);
            for (int i = 0; i < ColumnCount; i++)
                tr.Cells.Add(new HtmlTableCell { InnerHtml = "&nbsp;" });
            return tr;
        }

        #region 子类需要实现的方法
        protected abstract int ColumnCount { get; }
        protected abstract HtmlTableRow CreateHeaderRow();
        protected abstract HtmlTableRow CreateDetailRow(int row);
        protected abstract bool IsSumColumn(int colIndex);
        protected abstract HtmlTableCell CreateSumCell(int colIndex);

        /// <summary>
        /// Compares by reference with the report's list band.
        /// </summary>
        private bool IsPagingBand(BillReport report) {
            return this == report.Bands.ListBand;
        }
        #endregion

        /// <summary>
        /// Styles the cell only when a non-empty width was set for that column.
        /// </summary>
        private void SetColumnWidth(int colIndex, HtmlControl cell) {
            if (ColumnWidths.Count > colIndex) {
                Unit w = mColumnWidths[colIndex];
                if (w != Unit.Empty)
                    cell.Style.Add(HtmlTextWriterStyle.Width, mColumnWidths[colIndex].ToString());
            }

        }

        /// <summary>
        /// Base cell for all other cells; the style attribute is set only when the band font gives
        /// CSS.
        /// </summary>
        internal HtmlTableCell CreateCell() {
            HtmlTableCell result = new HtmlTableCell();
            string style = FontUtil.BuildCss(this.Font);
            if (style.Length != 0) result.Attributes["style"] = style;
            return result;
        }

        protected HtmlTableCell CreateHeaderCell(string header, int colIndex) {
            HtmlTableCell cell = CreateCell();
            cell.InnerText = header;
            cell.Align = "center";
            // Without vertical lines, headers are left-aligned and bold, with border width 2 and
            // no side borders.
            if ((GridLine & GridLineOptions.NoVerticalLine) != 0) {
                cell.Align = "left";
                cell.Style.Add("font-weight", "bold");
                cell.Style.Add("border-width", "2");
                cell.Style.Add("border-left", "none");
                cell.Style.Add("border-right", "none");
            }
            SetColumnWidth(colIndex, cell);
            return cell;
        }

        protected HtmlTableCell CreateDetailCell(string text, string align, int colIndex, bool wrap) {
            HtmlTableCell cell = CreateCell();
            if ((GridLine & GridLineOptions.NoDetailLine) != 0) {
                cell.Style.Add("border-top", "none");
                cell.Style.Add("border-bottom", "none");
            }
            if ((GridLine & GridLineOptions.NoVerticalLine) != 0) {
                cell.Style.Add("border-left", "none");
                cell.Style.Add("border-right", "none");
            }
            // Wrapping cells break long words; other cells keep their text on one line.
            if (wrap)
                cell.Style.Add("word-wrap", "break-word");
            else
                cell.Style.Add("white-space", "nowrap");

            SetColumnWidth(colIndex, cell);
            cell.InnerText = text;
            cell.Align = align;
            return cell;
        }
        #endregion
    }
}
