/*
 * Renders a list of data-form items as a paged HTML table band. Callers define columns with
 * AddField, AddBlank and AddLineNo, and the ListBand base then asks this class for the column
 * count, a header row, one detail row per item index and the sum cells. Field columns find their
 * field in the DFInfo metadata for T, or in the type or info given to the non-generic subclass.
 * Columns keep per-page state, so OnNewPage is passed on to each column before a table section is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports {
    public class DFListBand<T> : ListBand {

        /// <summary>
        /// Chains down to one band column, full grid lines and the DFInfo of typeof(T).
        /// </summary>
        public DFListBand(IList list)
            : this(list, 1) {
        }

        public DFListBand(IList list, int bandCols)
            : this(list, bandCols, GridLineOptions.All) {
        }

        /// <summary>
        /// Items indexed by CreateDetailRow; its Count is the TotalCount the base pages over.
        /// </summary>
        private IList mList;
        private IDFInfo _DFInfo;

        internal IDFInfo DFInfo {
            get { return _DFInfo; }
            set { _DFInfo = value; }
        }


        /// <summary>
        /// The order of this list is the order of header, detail and sum cells, and colIndex in
        /// every override indexes it.
        /// </summary>
        internal IList<DFListBandColumnBase> mColumns = new List<DFListBandColumnBase>();

        public DFListBand(IList list, int bandCols, GridLineOptions gridLine)
            : this(list, bandCols, Forks.EnterpriseServices.DataForm.DFInfo.Get(typeof(T)), gridLine) { }

        /// <summary>
        /// The only constructor that stores state; every public overload ends here.
        /// </summary>
        internal DFListBand(IList list, int bandCols, IDFInfo dfInfo, GridLineOptions gridLine)
            : base(bandCols, gridLine) {

            this.mList = list;
            this.DFInfo = dfInfo;
        }

        internal IList List {
            get { return mList; }
            set { mList = value; }
        }

        protected override int TotalCount {
            get { return mList.Count; }
        }

        public void AddField(string field) { AddField(field, null, false); }

        public void AddField(string field, string header) {
            AddField(field, header, false);
        }

        public void AddField(string field, bool sum) {
            AddField(field, null, sum);
        }

        public void AddField(string field, string header, bool sum) {
            AddField(field, header, TextAlignMode.Auto, sum);
        }

        public void AddField(string field, TextAlignMode align) {
            AddField(field, null, align, false);
        }

        public void AddField(string field, bool sum, TextAlignMode align) {
            AddField(field, null, align, sum);
        }

        /// <summary>
        /// The shorter overloads end here with an empty format and WrapMode.No, so their columns
        /// never fall back to the band's WrapMode; only a column given WrapMode.Null through the
        /// full overload uses it.
        /// </summary>
        public void AddField(string field, string header, TextAlignMode align, bool sum) {
            AddField(field, header, align, sum, string.Empty, WrapMode.No);
        }

        /// <summary>
        /// A null header makes the column show the field's Prompt, and TextAlignMode.Auto picks
        /// alignment from the field. A non-empty fmt is a composite format string applied to the
        /// raw value, e.g. "{0:N2}". Any summed column turns on the base SumEnabled flag, which
        /// makes the base build a sum row.
        /// </summary>
        public void AddField(string field, string header, TextAlignMode align, bool sum, string fmt, WrapMode wrapMode) {
            DFListBandColumn col = new DFListBandColumn(DFInfo.Fields[field], header, sum, align);
            mColumns.Add(col);
            col.Format = fmt;
            col.WrapMode = wrapMode;
            if (sum) this.SumEnabled = true;
        }


        public void AddBlank(string header) {
            mColumns.Add(new DFListBandBlankColumn(header));
        }

        public void AddLineNo(string header, LineNo mode) {
            mColumns.Add(new DFListBandLineNoColumn(header, mode, TextAlignMode.Center));
        }

        public void AddLineNo(string header, LineNo mode, TextAlignMode align) {
            mColumns.Add(new DFListBandLineNoColumn(header, mode, align));
        }

        protected override int ColumnCount {
            get { return mColumns.Count; }
        }

        protected override HtmlTableRow CreateHeaderRow() {
            HtmlTableRow tr = new HtmlTableRow();
            for (int colIndex = 0; colIndex < mColumns.Count; colIndex++) {
                DFListBandColumnBase column = mColumns[colIndex];
                tr.Cells.Add(this.CreateHeaderCell(column.Header, colIndex));
            }
            return tr;
        }

        protected override HtmlTableRow CreateDetailRow(int row) {
            HtmlTableRow tr = new HtmlTableRow();
            for (int colIndex = 0; colIndex < mColumns.Count; colIndex++) {
                DFListBandColumnBase column = mColumns[colIndex];
                // A field column's own wrap mode wins unless it is WrapMode.Null; blank and
                // line-number columns always take the band setting.
                WrapMode wrapMode = WrapMode.Null;
                if (column is DFListBandColumn) {
                    wrapMode = ((DFListBandColumn)column).WrapMode;
                }
                if (wrapMode == WrapMode.Null) wrapMode = WrapMode;
                bool wrap = wrapMode == WrapMode.Wrap;
                // Each column's ToDisplayString is called once per row in column order, and
                // line-number columns count these calls.
                HtmlTableCell cell = this.CreateDetailCell(column.ToDisplayString(mList[row]), column.Align, colIndex, wrap);
                tr.Cells.Add(cell);

            }
            return tr;
        }

        protected override bool IsSumColumn(int colIndex) {
            return mColumns[colIndex].SumEnabled;
        }

        protected override HtmlTableCell CreateSumCell(int colIndex) {
            DFListBandColumnBase column = mColumns[colIndex];
            HtmlTableCell cell = CreateCell();
            IList computeList = mList;

            // With OnlySumCurrentPage the sum covers only the items of the page being built;
            // otherwise it covers the whole list.
            if (this.OnlySumCurrentPage) {
                computeList = GetCurrentPageData(mList);
            }
            cell.InnerText = column.ComputeSumText(computeList,this);
            cell.Align = column.Align;
            return cell;
        }

        /// <summary>
        /// Slices by zero-based page number: with RowsPerPage 10 and CurNo 2 it takes items 20 to
        /// 29, or fewer if the list ends first.
        /// </summary>
        private IList GetCurrentPageData(IList mList) {
            List<object> ret = new List<object>();
            for (int i = this.RowsPerPage * CurrentPage.CurNo; i < this.RowsPerPage * (CurrentPage.CurNo + 1) && i < mList.Count; i++) {
                ret.Add(mList[i]);
            }
            return ret;
        }

        /// <summary>
        /// Called by the base before each table section, so line-number columns can restart.
        /// </summary>
        protected override void OnNewPage() {
            foreach (DFListBandColumnBase column in mColumns)
                column.OnNewPage();
        }



    }

    /// <summary>
    /// Untyped variant whose field metadata comes from a runtime Type or an IDFInfo instead of
    /// typeof(T).
    /// </summary>
    internal sealed class DFListBand : DFListBand<object> {
        /// <summary>
        /// Leaves the list and DFInfo null; both must be set through List and DFInfo before fields
        /// are added or rows are rendered.
        /// </summary>
        public DFListBand()
            : base(null, 1, null, GridLineOptions.All) { }

        public DFListBand(IList list, int bandCols, Type itemType)
            : this(list, bandCols, itemType, GridLineOptions.All) {
        }

        public DFListBand(IList list, int bandCols, Type itemType, GridLineOptions gridLine)
            : base(list, bandCols, Forks.EnterpriseServices.DataForm.DFInfo.Get(itemType), gridLine) { }

        public DFListBand(IList list, int bandCols, IDFInfo dfInfo)
            : base(list, bandCols, dfInfo, GridLineOptions.All) { }

        public DFListBand(IList list, int bandCols, IDFInfo dfInfo, GridLineOptions gridLine)
            : base(list, bandCols, dfInfo, gridLine) {
        }

    }
}
