/*
 * Renders a query result as a plain HtmlTable: a header row, one detail row per item in the
 * current row range, an optional sum row and a final info row that holds the pager or row count.
 * DataBind asks the service for data, keeps the result and its sum object in ViewState, then
 * rebuilds the child controls. Columns come from the creator callback and are cached in ViewState,
 * so after a postback they are rebuilt from that state without calling the callback again. Bubbled
 * Page and Delete commands change CurrentPage or the data list and then rebind. GetFromUI copies
 * edited cell values back into the data items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebControls2.DataGrids;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    public partial class MobileDFGrid : Control, INamingContainer {
        /// <summary>
        /// The data source used by DataBind. The constructor without a service leaves it null, so a
        /// subclass has to assign it, as MobileEditDFGrid does.
        /// </summary>
        protected IDFGridService mService;
        private readonly Action<IList<DFColumn>> mColumnCreator;
        private IList<DFColumn> mColumns;
        /// <summary>
        /// Set by CreateChildControls. GetFromUI reads its rows, so the table must exist before
        /// edits are read back.
        /// </summary>
        private HtmlTable tbl;


        /// <summary>
        /// Called after each detail row is filled, with the row, the data item and its index in
        /// RealData.
        /// </summary>
        public Action<HtmlTableRow, object, int> OnDetailDataBound { get; set; }

        public MobileDFGrid(Action<IList<DFColumn>> columnCreator) {
            mColumnCreator = columnCreator;
        }

        public MobileDFGrid(IDFGridService service, Action<IList<DFColumn>> columnCreator) {
            mService = service;
            mColumnCreator = columnCreator;
        }

        #region IDFGridService Members

        internal IList<DFColumn> Columns {
            get {
                // Columns restored from ViewState take precedence. DataBind sets LastColumns to
                // null so that the next read rebuilds them.
                if (LastColumns != null) {
                    return LastColumns;
                }

                if (mColumns == null) {
                    mColumns = new List<DFColumn>();
                    // The delete column goes in before the creator runs, so it is always the first
                    // column.
                    if (AllowDelete) {
                        AddDeleteColumn(mColumns);
                    }

                    mColumnCreator(mColumns);
                    LastColumns = mColumns;
                }

                return mColumns;
            }
        }

        private static void AddDeleteColumn(IList<DFColumn> columns) {
            columns.Add(new DeleteColumn());
        }

        #region HeaderAdapter class

        [Serializable]
        private class HeaderAdapter : IColumnAdapter {
            #region IColumnAdapter Members

            /// <summary>
            /// The delete column's header shows a delete-all button instead of a field prompt.
            /// </summary>
            public ICell CreateCell(GridContext context) {
                return new DeleteAllCell();
            }

            #endregion
        }

        #endregion

        #region DeleteAllCell class

        private class DeleteAllCell : ICell {
            #region ICell Members

            public HtmlTableCell CreateControl() {
                // The empty command argument tells ExecuteDelete to clear the whole list.
                return new LinkButtonCell("Delete", string.Empty, "X", "th") {Align = "Left"};
            }

            #endregion
        }

        #endregion

        #endregion

        #region IDFGridService Members

        public bool AllowDelete { get; set; }

        /// <summary>
        /// Holds the column list in ViewState, which is why the column and adapter types are marked
        /// Serializable.
        /// </summary>
        public IList<DFColumn> LastColumns {
            get { return (IList<DFColumn>) ViewState["LastColumns"]; }
            set { ViewState["LastColumns"] = value; }
        }

        public string DetailPage {
            get { return (string) ViewState["DetailPage"]; }
            set { ViewState["DetailPage"] = value; }
        }

        public int CurrentPage {
            // Defaults to page 0 when nothing has been stored yet.
            get { return (int?) ViewState["CurrentPage"] ?? 0; }
            set { ViewState["CurrentPage"] = value; }
        }

        private bool IsDataBinded {
            get { return Convert.ToBoolean(ViewState["IsDataBinded"]); }
            set { ViewState["IsDataBinded"] = value; }
        }

        /// <summary>
        /// Stores the whole query result in ViewState. DFInfo and RealData read through it, so both
        /// work only after DataBind has run.
        /// </summary>
        public QueryResult Data {
            get { return (QueryResult) ViewState["Data"]; }
            set { ViewState["Data"] = value; }
        }

        private object SumData {
            get { return ViewState["SumData"]; }
            set { ViewState["SumData"] = value; }
        }

        private IDFInfo DFInfo {
            get { return Data.DFInfo; }
        }

        public string SortField {
            get { return (string) ViewState["SortField"]; }
            set { ViewState["SortField"] = value; }
        }

        private IList RealData {
            get { return Data.Data; }
        }

        #endregion

        #region override

        protected override void CreateChildControls() {
            // Before the first successful DataBind, the grid renders no table at all.
            if (!IsDataBinded) {
                return;
            }

            GridInfoBase gridInfo = CreateGridInfo();
            GridContext context = new GridContext(this, DFInfo, null);

            tbl = CreateTable();
            Controls.Add(tbl);

            // Each column contributes one cell per row, built through its header, detail or sum
            // adapter, so all rows have the same number of cells.
            var firstHeadCells = new List<ICell>(Columns.Count);
            foreach (DFColumn column in Columns) {
                DFColumn column1 = column;
                firstHeadCells.Add(column1.HeaderAdapter.CreateCell(context));
            }

            FillRow(firstHeadCells, CreateRow(tbl));

            // The row range comes from the pager or the row-count info, and its indexes point into
            // RealData. The row index in the table is therefore not the data index.
            for (int i = gridInfo.RowRange.Start; i < gridInfo.RowRange.End; i++) {
                var qqqqqqqqq = new List<ICell>(Columns.Count);
                context = new GridContext(this, DFInfo, RealData[i]);
                // DeleteAdapter reads this index, so each delete button removes the item shown in
                // its own row.
                context.CurrentDataItemIndex = i;
                foreach (DFColumn column in Columns) {
                    DFColumn column1 = column;

                    qqqqqqqqq.Add(column1.DetailAdapter.CreateCell(context));
                }

                HtmlTableRow htmlTableRow = CreateRow(tbl);
                FillDetailRow(qqqqqqqqq, htmlTableRow, context);
                if (OnDetailDataBound != null) {
                    OnDetailDataBound(htmlTableRow, context.Data, i);
                }
            }

            // A null SumData, as when there are no sum columns, means no sum row is added.
            if (SumData != null) {
                var sumCells = new List<ICell>(Columns.Count);
                context = new GridContext(this, DFInfo, SumData);
                foreach (DFColumn column in Columns) {
                    DFColumn column1 = column;
                    sumCells.Add(column1.SumDataAdapter.CreateCell(context));
                }

                FillSumRow(sumCells, CreateRow(tbl));
            }

            // The info cell spans all the columns, the delete column included.
            FillInfoRow(gridInfo, Columns.Count, CreateRow(tbl));
        }

        /// <summary>
        /// Puts a bold label into an empty first cell and stretches it over the empty cells that
        /// follow. For cells "", "", "5", "", the first cell gets a ColSpan of 2, the second is
        /// hidden, and the loop stops at "5". The trailing empty cell is left as it is.
        /// </summary>
        private void FillSumRow(List<ICell> sumCells, HtmlTableRow htmlTableRow) {
            FillRow(sumCells, htmlTableRow);
            HtmlTableCell insertFirst = htmlTableRow.Cells[0];
            insertFirst.ColSpan = 1;
            // When the first cell already has text, it keeps a ColSpan of 1 and nothing is merged.
            if (string.IsNullOrEmpty(insertFirst.InnerText)) {
                insertFirst.InnerHtml = "<b>合计</b>";
                for (int i = 1; i < htmlTableRow.Cells.Count; i++) {
                    HtmlTableCell ninntaii = htmlTableRow.Cells[i];
                    if (string.IsNullOrEmpty(ninntaii.InnerText)) {
                        insertFirst.ColSpan += 1;
                        ninntaii.Visible = false;
                    } else {
                        break;
                    }
                }
            }
        }

        public void GetFromUI() {
            GridInfoBase gridInfo = CreateGridInfo();

            // Starts at 1 because row 0 of the table is the header, so the first detail row sits
            // at index 1 whatever the data index is.
            int abc = 1;
            for (int i = gridInfo.RowRange.Start; i < gridInfo.RowRange.End; i++) {
                HtmlTableRow htmlTableRow = tbl.Rows[abc];
                foreach (object cell in htmlTableRow.Cells) {
                    var cell1 = cell as DFEditGridDataCell;

                    if (cell1 != null) {
                        // Writes the edited value back into the matching data item at index i.
                        cell1.GetFromUI(RealData[i]);
                    }
                }

                abc++;
            }
        }

        private void FillDetailRow(List<ICell> cells, HtmlTableRow htmlTableRow, GridContext context) {
            FillRow(cells, htmlTableRow);
            foreach (object cell in htmlTableRow.Cells) {
                var cell1 = cell as DFEditGridDataCell;

                if (cell1 != null) {
                    // Fills each edit cell from the data item. GetFromUI reverses this on
                    // postback.
                    cell1.ApplyToUI(context.Data);
                }
            }
        }

        private static void FillInfoRow(GridInfoBase gridInfo, int colSpan, HtmlTableRow htmlTableRow) {
            var htmlTableCell = new HtmlTableCell {ColSpan = colSpan};

            htmlTableCell.Controls.Add(gridInfo);
            htmlTableRow.Cells.Add(htmlTableCell);
        }

        private GridInfoBase CreateGridInfo() {
            // Data.TotalRows is cast to int, so the row count has to fit in an int.
            var totalRows = (int) Data.TotalRows;
            if (AllowPaging) {
                var pager = new Pager(totalRows, CurrentPage);
                // Stores the pager's current page back, so ViewState keeps the page the pager
                // actually uses.
                CurrentPage = pager.Current;
                return pager;
            }

            return new GridInfo(totalRows);
        }

        private static void FillRow(IList<ICell> firstHeadCells, HtmlTableRow htmlTableRow) {
            foreach (ICell cell in firstHeadCells) {
                htmlTableRow.Cells.Add(cell.CreateControl());
            }
        }

        private static HtmlTable CreateTable() {
            var tbl = new HtmlTable();
            return tbl;
        }

        private static HtmlTableRow CreateRow(HtmlTable table) {
            var result = new HtmlTableRow();
            table.Rows.Add(result);
            return result;
        }

        public bool AllowPaging {
            get { return ViewState.EGetProp("AllowPaging", true); }
            set { ViewState.ESetProp("AllowPaging", value); }
        }

        public override void DataBind() {
            base.DataBind();
            // Clearing both column caches makes the next read of Columns run the creator again.
            LastColumns = null;
            mColumns = null;
            Controls.Clear();
            ClearChildState();
            // Marking the children as not created lets EnsureChildControls rebuild the table from
            // the new data.
            ChildControlsCreated = false;
            try {
                Data = mService.GetData(NewQuerySettings());
                SumData = Data.SumData;
                IsDataBinded = true;
            } catch {
                // A failed fetch leaves the grid unbound, so no stale table is built, and the
                // exception still reaches the caller.
                IsDataBinded = false;
                throw;
            }

            EnsureChildControls();
        }

        private QuerySettings NewQuerySettings() {
            SelectRange range = SelectRange.All;
            if (AllowPaging) {
                // Fetches every row up to the end of the current page. If RowsPerPage were 10,
                // page 2 would ask for the top 30 rows. A negative page is treated as page 0.
                range =
                    SelectRange.Top(((CurrentPage < 0 ? 0 : CurrentPage) + 1)*Pager.RowsPerPage);
            }

            var result = new QuerySettings(range, SortField, SortDirection);
            return result;
        }

        public SortDirection SortDirection {
            get {
                if (ViewState["SortDirection"] == null) return SortDirection.Ascending;
                else return (SortDirection) ViewState["SortDirection"];
            }
            set { ViewState["SortDirection"] = value; }
        }

        /// <summary>
        /// Page and Delete come from child buttons. Any other command returns false and keeps
        /// bubbling.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs args) {
            // Lets the base handler act first. Only unhandled events get matched against Page and
            // Delete.
            bool result = base.OnBubbleEvent(source, args);
            if (result) {
                return true;
            }

            var command = args as CommandEventArgs;
            if (command == null) {
                return false;
            }

            switch (command.CommandName) {
                case "Page":
                    return OnPage((string) command.CommandArgument);
                case "Delete":
                    return OnDelete((string) command.CommandArgument);
            }

            return false;
        }

        private void ExecuteDelete(string arugument) {
            if (string.IsNullOrEmpty(arugument)) {
                // An empty argument comes from the delete-all header button. Any other argument is
                // a RealData index from a row's button.
                RealData.Clear();
            } else {
                RealData.RemoveAt(int.Parse(arugument));
            }
        }

        private bool OnDelete(String argument) {
            // Rebinding after the delete rebuilds the rows, so the remaining buttons carry new
            // indexes.
            ExecuteDelete(argument);
            DataBind();
            return true;
        }

        private bool OnPage(string cmdArgument) {
            // Edits on the current page are read back before the page changes, so rebinding does
            // not lose them.
            GetFromUI();
            switch (cmdArgument) {
                case "Next":
                    CurrentPage = CurrentPage + 1;
                    break;
                case "Prev":
                    CurrentPage = CurrentPage - 1;
                    break;
                default:
                    int page;
                    // A numeric argument counts pages from one. For example, "3" sets CurrentPage
                    // to 2. An argument that is not a number returns false, so the event keeps
                    // bubbling.
                    if (int.TryParse(cmdArgument, out page)) {
                        CurrentPage = page - 1;
                    } else return false;
                    break;
            }

            DataBind();
            return true;
        }

        #endregion

        #region nested type: DeleteAdapter

        [Serializable]
        private class DeleteAdapter : IColumnAdapter {
            #region IColumnAdapter Members

            public ICell CreateCell(GridContext context) {
                return new DeleteCell(context.CurrentDataItemIndex);
            }

            #endregion
        }

        #endregion

        #region nested type: DeleteCell

        [Serializable]
        private class DeleteCell : ICell {
            private int mIndex;

            public DeleteCell(int index) {
                mIndex = index;
            }

            #region ICell Members

            public HtmlTableCell CreateControl() {
                // The command argument is the data index as text, which ExecuteDelete parses back
                // into an int.
                return new LinkButtonCell("Delete", mIndex.ToString(), "X", "td");
            }

            #endregion
        }

        #endregion

        #region nested type: DeleteColumn

        [Serializable]
        private class DeleteColumn : DFColumn {
            public DeleteColumn() {
                HeaderAdapter = new HeaderAdapter();
                SumDataAdapter = new NullColumnAdapter();
                DetailAdapter = new DeleteAdapter();
            }
        }

        #endregion
    }
}
