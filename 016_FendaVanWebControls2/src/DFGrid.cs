/*
 * Server control that fetches rows from an IDFGridService and renders them as an HTML table with a
 * header, an optional sum row, a paging or count footer and client startup script. Settings, the
 * column list and the last QueryResult are kept in ViewState, so the table can be rebuilt on
 * postback. DataBind resets the columns and child controls, queries with the current page and
 * sort, stores the result and total count, and then forces CreateChildControls.
 * CreateChildControls builds nothing until a bind has succeeded. Paging, sorting, row selection
 * and total-count commands from child controls bubble up to OnBubbleEvent, which updates ViewState
 * and binds again. Built tables can then be header-grouped, row-merged and finally transposed, in
 * that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DataGrids;
using Forks.Utils;
using Forks.Utils.Collections;
using FendaVan.WebControls2.DFGrids;
using Forks.EnterpriseServices.SqlDoms;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// As an INamingContainer, this control prefixes the IDs of its children, so the table's fixed
    /// ID "tbl" stays unique per grid, and GenScript reaches it through tbl.ClientID.
    /// </summary>
    public class DFGrid : Control, INamingContainer, IGridWithSet
    {
        private static Logger mLogger = new Logger("DFGrid");
        /// <summary>
        /// Bits of the single "Flags" integer in ViewState, read and written through GetFlag and
        /// SetFlag.
        /// </summary>
        private const int MASK_DATABINDED = 4;
        private const int MASK_ALLOWPAGING = 8;
        private const int MASK_HEADERPAGERLOCK = 16;
        protected const int MASK_BASE = 16;
        private const int MASK_ALLOWSORTING = 32;
        private const int MASK_ALLOWROWGROUP = 64;
        private const int MASK_ALLOWCOLGROUP = 128;

        private readonly IDFGridService mService;
        private readonly Action<IList<DFColumn>> mColumnCreator;
        private IList<DFColumn> mColumns;
        /// <summary>
        /// Static and process-wide, incremented with Interlocked so each generated client variable
        /// name differs across grids and requests.
        /// </summary>
        private static int mVarCounter;
        /// <summary>
        /// One list per column, holding header levels from top to bottom. It is created empty in
        /// CreateChildControls only when AllowColGroup is on, and FillGroupHeaderRow reads it.
        /// Within this class it is only read.
        /// </summary>
        internal List<List<GroupCell>> mHeaderGroupCells;
        /// <summary>
        /// Built by CreateChildControls; GetSelectedDataIndexs and GenScript read it, so both need
        /// child controls to exist first.
        /// </summary>
        private HtmlTable tbl;
        /// <summary>
        /// Invoked at the end of every successful DataBind, after the table has been rebuilt.
        /// </summary>
        public Action AfterDataBind;
        /// <summary>
        /// Not kept in ViewState, so it lasts only for the current request once OnQueryTotalCount
        /// sets it.
        /// </summary>
        private bool mQueryTotalCount;
        /// <summary>
        /// Static override for Url, shared by every grid in the process once set.
        /// </summary>
        private static string mUrl;

        /// <summary>
        /// Reads a ViewState entry and returns defaultValue when the entry is absent. A stored
        /// value of another type makes the cast throw.
        /// </summary>
        private T GetProp<T>(string key, T defaultValue)
        {
            object o = ViewState[key];
            if (o == null)
                return defaultValue;
            return (T)o;
        }

        protected bool GetFlag(int mask)
        {
            return (GetProp("Flags", 0) & mask) != 0;
        }

        /// <summary>
        /// Rewrites the whole Flags integer. For example, Flags 8 with MASK_ALLOWSORTING set gives
        /// 40, and then clearing MASK_ALLOWPAGING gives 32.
        /// </summary>
        protected void SetFlag(int mask, bool val)
        {
            var n = GetProp("Flags", 0);
            if (val)
                n |= mask;
            else
                n &= ~mask;
            ViewState["Flags"] = n;
        }

        public bool InvertDirection { get; set; }
        public bool SumRowTop { get; set; }

        public HashSet<string> NotSortColumnNames = new HashSet<string>();

        /// <summary>
        /// The column callback is not run here. Columns runs it lazily, once after each DataBind
        /// reset. Grid settings are enabled only when AspUtil.IsHtml5() is false.
        /// </summary>
        public DFGrid(IDFGridService service, Action<IList<DFColumn>> columnCreator)
        {
            mService = service;
            mColumnCreator = columnCreator;
            if (!AspUtil.IsHtml5())
            {
                DFGridSetEnabled = true; 
            }
        }

        /// <summary>
        /// Prefers the list saved in ViewState, so a postback reuses the columns of the last bind.
        /// Only when none is saved does it run the creator, and it then saves the result, so later
        /// reorders by SortByDFGridSet persist.
        /// </summary>
        internal IList<DFColumn> Columns
        {
            get
            {
                if (LastColumns != null)
                    return LastColumns;
                if (mColumns == null)
                {
                    mColumns = new List<DFColumn>();
                    mColumnCreator(mColumns);
                    LastColumns = mColumns;
                }
                return mColumns;
            }
        }

        /// <summary>
        /// Must be serializable into ViewState. DataBind sets it to null so the creator runs again.
        /// </summary>
        public IList<DFColumn> LastColumns
        {
            get
            {
                return (IList<DFColumn>)ViewState["LastColumns"];
            }
            set
            {

                ViewState["LastColumns"] = value;
            }
        }

        public Unit Width
        {
            get
            {
                return GetProp("Width", Unit.Empty);
            }
            set
            {
                ViewState["Width"] = value;
            }
        }

        public Unit Height
        {
            get
            {
                return GetProp("Height", Unit.Empty);
            }
            set
            {
                ViewState["Height"] = value;
            }
        }

        /// <summary>
        /// Stored inverted: a set bit means paging is off, so a fresh grid with Flags 0 pages by
        /// default.
        /// </summary>
        public bool AllowPaging
        {
            get
            {
                return !GetFlag(MASK_ALLOWPAGING);
            }
            set
            {
                SetFlag(MASK_ALLOWPAGING, !value);
            }
        }

        public bool AllowSorting
        {
            get
            {
                return GetFlag(MASK_ALLOWSORTING);
            }
            set
            {
                SetFlag(MASK_ALLOWSORTING, value);
            }
        }

        /// <summary>
        /// With any locked columns this reports false even if the stored flag is set. The flag
        /// itself is kept.
        /// </summary>
        public bool AllowRowGroup
        {
            get
            {
                if (LockedColumns > 0)
                {
                    //由于存在准确度问题，暂未实现，所以暂时屏蔽这个功能
                    return false;
                }
                return GetFlag(MASK_ALLOWROWGROUP);
            }
            set
            {
                SetFlag(MASK_ALLOWROWGROUP, value);
            }
        }

        public bool AllowColGroup
        {
            get
            {
                return GetFlag(MASK_ALLOWCOLGROUP);
            }
            set
            {
                SetFlag(MASK_ALLOWCOLGROUP, value);
            }
        }

        public bool HeaderPagerLock
        {
            get
            {
                return GetFlag(MASK_HEADERPAGERLOCK);
            }
            set
            {
                SetFlag(MASK_HEADERPAGERLOCK, value);
            }
        }

        /// <summary>
        /// Number of leading columns that receive the lock CSS classes in header, sum and detail
        /// rows.
        /// </summary>
        public int LockedColumns
        {
            get
            {
                return GetProp("LockedColumns", 0);
            }
            set
            {
                ViewState["LockedColumns"] = value;
            }
        }

        public string DetailPage
        {
            get
            {
                return (string)ViewState["DetailPage"];
            }
            set
            {
                ViewState["DetailPage"] = value;
            }
        }

        /// <summary>
        /// Zero-based column whose cell text FillDetailRow copies into the row's rowID attribute.
        /// The default is the first column.
        /// </summary>
        public int KeyFieldIndex
        {
            get
            {
                return GetProp("KeyField", 0);
            }
            set { ViewState["KeyField"] = value; }
        }

        /// <summary>
        /// Zero-based page index. OnPage converts the one-based page numbers sent by the pager.
        /// </summary>
        public int CurrentPage
        {
            get { return (int?)ViewState["CurrentPage"] ?? 0; }
            set { ViewState["CurrentPage"] = value; }
        }

        private bool IsDataBinded
        {
            get
            {
                return GetFlag(MASK_DATABINDED);
            }
            set
            {
                SetFlag(MASK_DATABINDED, value);
                
            }
        }

        /// <summary>
        /// The last QueryResult. DFInfo and RealData read through it, so they fail before the first
        /// bind.
        /// </summary>
        public QueryResult Data
        {
            get { return (QueryResult)ViewState["Data"]; }
            set { ViewState["Data"] = value; }
        }

        /// <summary>
        /// Sum row source. DataBind only overwrites it when the service returns a non-null value.
        /// </summary>
        private object SumData
        {
            get { return ViewState["SumData"]; }
            set { ViewState["SumData"] = value; }
        }

        public string SortField
        {
            get { return (string)ViewState["SortField"]; }
            set { ViewState["SortField"] = value; }
        }

        /// <summary>
        /// Ascending until a sort command sets it.
        /// </summary>
        public SortDirection SortDirection
        {
            get { return GetProp("SortDirection", SortDirection.Ascending); }
            set { ViewState["SortDirection"] = value; }
        }

        /// <summary>
        /// Rebuilds the table from ViewState before postback events are raised, so its checkboxes
        /// and command controls exist to receive posted data and bubble commands.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
        }

        /// <summary>
        /// The client script is only registered when a bind has succeeded, because only then does
        /// tbl exist.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);

            if (IsDataBinded)
            {
                Page.ClientScript.RegisterStartupScript(typeof(DFGrid), "startup", GenScript(), true);
            }
        }

        /// <summary>
        /// Produces a statement such as "var _ndg3=new UI.DFGrid(...)" that hands the rendered
        /// table element to the client-side grid object.
        /// </summary>
        private string GenScript()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("var _ndg");
            sb.Append(Interlocked.Increment(ref mVarCounter));
            sb.Append("=new UI.DFGrid(document.getElementById('" + tbl.ClientID + "'));");
            return sb.ToString();
        }

        private IDFInfo DFInfo
        {
            get { return Data.DFInfo; }
        }

        private IList RealData
        {
            get { return Data.Data; }
        }

        /// <summary>
        /// Requires the first column to be a DFMultiSelectColumn, whose cell's first control is a
        /// CheckBox. Because this is an iterator, the checks and exceptions only run when the
        /// result is enumerated. Rows without a DataIndex attribute, such as header and sum rows,
        /// are skipped.
        /// </summary>
        public IEnumerable<int> GetSelectedDataIndexs()
        {
            if (Columns.Count == 0)
                throw new Exception("没有定义DFGrid的列");
            var chbxColumn = Columns[0] as DFMultiSelectColumn;
            if (chbxColumn == null)
                throw new Exception("DFGrid的首列不是多选列");

            foreach (HtmlTableRow row in tbl.Rows)
            {
                if (row.Attributes["DataIndex"] == null)
                    continue;

                // DataIndex is the line number written by CreateDetailRow: the row position plus
                // gridInfo.RowRange.Start.
                int dataIndex = int.Parse(row.Attributes["DataIndex"]);
                var chbx = row.Cells[0].Controls[0] as CheckBox;
                if (chbx == null)
                    throw new Exception("多选列里没有发现CheckBox");
                if (!chbx.Checked)
                    continue;
                yield return dataIndex;
            }
        }

        /// <summary>
        /// Indexes RealData directly with each selected DataIndex. Items that are not DFDataRow
        /// come back as null.
        /// </summary>
        public IEnumerable<DFDataRow> GetSelectedDataRows()
        {
            foreach (int dataIndex in GetSelectedDataIndexs())
            {
                yield return RealData[dataIndex] as DFDataRow;
            }
        }

        public IEnumerable GetSelectedItems()
        {
            foreach (int dataIndex in GetSelectedDataIndexs())
            {
                yield return RealData[dataIndex];
            }
        }

        /// <summary>
        /// Returns early until DataBind has succeeded. Columns are reordered first, so that header,
        /// detail and sum cells all follow the same user-defined order.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (!IsDataBinded)
                return;

            SortByDFGridSet(Columns);
            // Creating the pager may also correct CurrentPage, and its RowRange.Start numbers the
            // detail rows below.
            GridInfoBase gridInfo = CreateGridInfo();
            var gridContext = new GridContext(this, DFInfo, null);
            var headerCells = new List<ICell>(Columns.Count);
            // Allocated before the header adapters run, so the list is empty but ready when they
            // receive this grid through GridContext.
            if (AllowColGroup)
                mHeaderGroupCells = new List<List<GroupCell>>(Columns.Count);
            var colWidthList = new List<string>();
            foreach (DFColumn column in Columns)
            {
                headerCells.Add(column.HeaderAdapter.CreateCell(gridContext));
                var colWidth = column.ColWidth;
                // A column without its own width falls back to ColumnDefaultWidth when that is
                // set. Otherwise an empty entry stays in the list, so positions still line up with
                // Columns.
                if (string.IsNullOrEmpty(colWidth) && ColumnDefaultWidth != Unit.Empty)
                    colWidth = ColumnDefaultWidth.ToString();
                colWidthList.Add(colWidth);
            }

            // One cell list per data item. Each item gets its own GridContext so the detail
            // adapters see that row's data.
            List<List<ICell>> detailRows = new List<List<ICell>>(RealData.Count);
            for (int i = 0; i < RealData.Count; i++)
            {
                List<ICell> cellsInRow = detailRows.EAdd(new List<ICell>(Columns.Count));
                gridContext = new GridContext(this, DFInfo, RealData[i]);
                foreach (DFColumn column in Columns)
                {
                    cellsInRow.Add(column.DetailAdapter.CreateCell(gridContext));
                }
            }

            List<ICell> sumCells = new List<ICell>(Columns.Count);
            // No sum row is built when SumData is null. sumCells then stays empty, and both
            // sum-row branches below are skipped.
            if (SumData != null)
            {
                gridContext = new GridContext(this, DFInfo, SumData);
                foreach (DFColumn column in Columns)
                {
                    sumCells.Add(column.SumDataAdapter.CreateCell(gridContext));
                }
            }

            tbl = CreateTable(colWidthList);
            if (!string.IsNullOrEmpty(DetailPage))
                tbl.Attributes.Add("DetailPage", DetailPage);
            // The item range attributes always start at 1 and end at the number of detail rows on
            // this page.
            tbl.Attributes.Add("ItemBeginIndex", "1");
            tbl.Attributes.Add("ItemEndIndex", detailRows.Count.ToString());
            if (AllowColGroup)
                FillGroupHeaderRow(tbl);
            else
                FillHeaderRow(headerCells, CreateRow(tbl));
            // The top sum row shares the header lock setting so it can stay fixed with the header.
            // The bottom one never gets the lock class.
            if (SumRowTop && sumCells.Count > 0)
            {
                FillSumRow(sumCells, CreateRow(tbl),HeaderPagerLock);
            }
            // Index of the first detail row, counted after the header rows and the optional top
            // sum row. Row grouping uses it to pick only detail rows.
            var firstRow = tbl.Rows.Count;
            for (int i = 0; i < detailRows.Count; i++)
            {
                // For example, with RowRange.Start 40 the third detail row gets line number 42.
                FillDetailRow(detailRows[i], CreateDetailRow(tbl, i + gridInfo.RowRange.Start));
            }
            if (!SumRowTop && sumCells.Count > 0)
            {
                FillSumRow(sumCells, CreateRow(tbl));
            }
            // With HeaderPagerLock the table goes inside a sized div of class DFGrid. The
            // OnPreRender script looks for that div.
            if (HeaderPagerLock)
            {
                this.EAdd(CreateLockContainer()).EAdd(tbl);
            }
            else Controls.Add(tbl);

            // Merges equal cells down the detail rows, starting from column 0. Cells are compared
            // by their displayed text.
            if (AllowRowGroup)
            {
                var rowList = new HtmlTableRow[detailRows.Count];
                for (var i = 0; i < rowList.Length; i++)
                {
                    rowList[i] = tbl.Rows[firstRow + i];
                }
                SetRowGroup(rowList,
                     (HtmlTableCell cell1, HtmlTableCell cell2) => GetInnerText(cell1) == GetInnerText(cell2), 0);
            }

            // Footer div holding the pager or count control, followed by the settings link when
            // grid settings are enabled.
            Controls.Add(new LiteralControl("<div class='DFGrid_Info' align=left>"));
            Controls.Add(gridInfo);
            Controls.Add(new LiteralControl("&nbsp;"));
            if (DFGridSetEnabled)
                Controls.Add(DataGrids.DFGridSettingService.CreateGridSettingLink(this));
            Controls.Add(new LiteralControl("</div>"));
            // Transposition runs last, after spans from header grouping and row grouping are
            // final, because InvertTable swaps those spans.
            if (InvertDirection)
            {
                InvertTable(tbl);
            }
            
        }

        /// <summary>
        /// Transposes the built table: each original column becomes a row. A grid of rowCount by
        /// colCount slots is filled first, so that spanned cells occupy all their slots. Every slot
        /// covered by a span but not by the cell's origin gets an EmptyCell that renders nothing.
        /// The rows are then rebuilt column by column.
        /// </summary>
        private void InvertTable(HtmlTable tbl)
        {
            // The column count is the sum of the first row's colspans, with unset spans (0 or
            // negative) counted as 1. For example, header cells with colspans 1, 2 and 1 give 4.
            var colCount = tbl.Rows[0].Cells.Cast<HtmlTableCell>().Sum(item => item.ColSpan > 0 ? item.ColSpan : 1);
            var rowCount = tbl.Rows.Count;

            // Indexed [original row][original column]. Null slots are free.
            var newCells = new HtmlTableCell[rowCount][];
            for (var i = 0; i < rowCount; i++)
            {
                var c = new HtmlTableCell[colCount];
                newCells[i] = c;
            }
            var rowIndex = 0;
            foreach (HtmlTableRow row in tbl.Rows)
            {
                var cells = new HtmlTableCell[colCount];
                var columnIndex = 0;
                foreach (HtmlTableCell cell in row.Cells)
                {
                    // Skips slots already taken by an earlier row's rowspan. If a row has no free
                    // slot left, its remaining cells are dropped.
                    while (newCells[rowIndex][columnIndex] != null)
                    {
                        columnIndex++;
                        if (columnIndex > colCount - 1)
                            break;
                    }
                    if (columnIndex > colCount - 1)
                        break;
                    // For example, a cell with rowspan 2 placed at [0][1] also marks [1][1] with
                    // an EmptyCell, so the next row's cells go around that slot.
                    var colSpan = cell.ColSpan > 0 ? cell.ColSpan : 1;
                    var rowSpan = cell.RowSpan > 0 ? cell.RowSpan : 1;
                    for (var newIndex = 0; newIndex < colSpan; newIndex++)
                    {
                        for (var j = 0; j < rowSpan; j++)
                        {
                            if (newIndex == 0 && j == 0)
                            {
                                newCells[rowIndex][columnIndex] = cell;
                            }
                            else
                            {
                                newCells[rowIndex + j][columnIndex + newIndex] = new EmptyCell();
                            }

                        }
                    }
                    columnIndex++;
                    if (columnIndex > colCount - 1)
                        break;
                }
                rowIndex++;
            }
            // Clearing the rows detaches them. The cells themselves are reused in the new rows.
            tbl.Rows.Clear();
            for (var newRowIndex = 0; newRowIndex < colCount; newRowIndex++)
            {
                var row = new HtmlTableRow();
                tbl.Rows.Add(row);
                for (var columnIndex = 0; columnIndex < rowCount; columnIndex++)
                {
                    var cell = newCells[columnIndex][newRowIndex];
                    row.Cells.Add(cell);
                    // Records the original spans before they are swapped, so client code can
                    // recover them. Unset spans are written as their raw value.
                    cell.Attributes["data-colspan"] = cell.ColSpan.ToString();
                    cell.Attributes["data-rowspan"] = cell.RowSpan.ToString();
                    // A cell that spanned two columns now spans two rows, and the other way round.
                    var span = cell.ColSpan;
                    cell.ColSpan = cell.RowSpan;
                    cell.RowSpan = span;
                }
            }

        }

        /// <summary>
        /// When false, Set returns null, so no column reordering happens and no settings link is
        /// shown.
        /// </summary>
        public bool DFGridSetEnabled { get; set; }

        /// <summary>
        /// Builds multi-level header rows from mHeaderGroupCells. Short columns are stretched down
        /// to the tallest column. Equal names at the same level in adjacent columns of equal depth
        /// are merged sideways. For example, columns [Sales, Q1] and [Sales, Q2] give one row with
        /// Sales spanning 2, then a row with Q1 and Q2.
        /// </summary>
        private void FillGroupHeaderRow(HtmlTable aTbl)
        {
            // At least one header row is emitted, even when every column has only one level.
            var maxRow = 1;
            foreach (var cellsInRow in mHeaderGroupCells)
            {
                if (cellsInRow.Count > maxRow)
                    maxRow = cellsInRow.Count;
            }//找出最高的列

            // For example, with maxRow 3, a column with one level gets rowspan 3 on that cell.
            foreach (var cellsInRow in mHeaderGroupCells)
            {
                if (cellsInRow.Count < maxRow)
                {
                    cellsInRow[cellsInRow.Count - 1].RowSpan += maxRow - cellsInRow.Count;
                }
            }//对于个头矮的，最后一个单元格向下合并
            //以下处理左右相邻的解决
            for (var i = 0; i < mHeaderGroupCells.Count; i++)
            {
                if (i == 0) continue;
                var leftCellsInRow = mHeaderGroupCells[i - 1];
                var rightCellsInRow = mHeaderGroupCells[i];

                // Only columns of the same depth merge. The last level is never merged, because it
                // names the individual column.
                if (leftCellsInRow.Count != rightCellsInRow.Count)
                    continue;
                for (var j = 0; j < leftCellsInRow.Count - 1; j++)
                {
                    var leftCell = leftCellsInRow[j];
                    // Follows the left cell's pointer to the visible cell of its run, so three
                    // equal neighbours all point to, and widen, the first cell.
                    if (leftCell.PointToGroupCell != null)
                        leftCell = leftCell.PointToGroupCell;
                    if (leftCell.Name == rightCellsInRow[j].Name)
                    {
                        rightCellsInRow[j].PointToGroupCell = leftCell;//标记右侧单元格无需显示
                        leftCell.ColSpan++;//左侧单元格加宽
                    }
                }
            }
            // Emits one table row per level. Columns with no cell at this level, or whose cell is
            // merged into a neighbour, add nothing.
            for (var i = 0; i < maxRow; i++)
            {
                var tr = CreateRow(aTbl);
                int iCol = 0;
                foreach (var cellsInRow in mHeaderGroupCells)
                {
                    iCol++;
                    // iCol is incremented before this check, so it always holds the one-based
                    // column position used for the locking test below.
                    if (i > cellsInRow.Count - 1)
                        continue;

                    var groupCell = cellsInRow[i];

                    if (groupCell.Hidden)
                    {
                        continue;
                    }
                    var cell = groupCell.Cell.CreateControl();
                    cell.RowSpan = groupCell.RowSpan;
                    cell.ColSpan = groupCell.ColSpan;

                    tr.EAdd(cell);
                    var css = GetCssClass(HeaderPagerLock);
                    // Locking is decided by the column's position, so a merged cell is marked as
                    // locked when its leftmost column is locked.
                    if (iCol - 1 < LockedColumns)
                    {
                        css += " DFGrid_ColLock";
                    }
                    cell.Attributes["class"] = css;

                }
            }
        }
        /// <summary>
        /// One header cell at one level of one column. Both spans start at 1.
        /// </summary>
        internal sealed class GroupCell
        {
            public ICell Cell { get; set; }

            public string Name { get; set; }

            public int ColSpan
            {
                get
                {
                    return mColSpan;
                }
                set
                {
                    mColSpan = value;
                }
            }

            public int RowSpan
            {
                get
                {
                    return mRowSpan;
                }
                set
                {
                    mRowSpan = value;
                }
            }

            /// <summary>
            /// A cell pointing at another group cell has been merged into it and is not rendered.
            /// </summary>
            public bool Hidden
            {
                get
                {
                    return PointToGroupCell != null;
                }
            }

            public GroupCell PointToGroupCell
            {
                get;
                set;
            }

            private int mColSpan = 1;
            private int mRowSpan = 1;
        }

        /// <summary>
        /// Placeholder for slots covered by a span in InvertTable. It fills the slot in the rebuilt
        /// rows but renders no markup.
        /// </summary>
        private sealed class EmptyCell : HtmlTableCell
        {
            public EmptyCell()
            {
                InnerText = "null";
            }

            protected override void Render(HtmlTextWriter writer)
            {
            }
        }

        /// <summary>
        /// Wraps a detail cell during row grouping. UpGroupCell links to the cell above it in the
        /// same merge run.
        /// </summary>
        private sealed class RowGroupCell
        {
            public HtmlTableCell Cell;
            public RowGroupCell UpGroupCell;

            /// <summary>
            /// Hides this cell and adds one to the rowspan of the run's visible head cell, walking
            /// up the UpGroupCell chain to find it. For example, three equal cells in a column give
            /// the top one rowspan 3, and the two below are hidden.
            /// </summary>
            public void SetUpGroupCell(RowGroupCell upGroupCell)
            {
                //隐藏单元格当前单元格
                Cell.Visible = false;
                if (UpGroupCell == null)
                {
                    UpGroupCell = upGroupCell;//如果上一个单元不存在，则当前单元的上一个单元设为该单元格
                }
                //设置上一个单元格标记为组
                if (UpGroupCell.UpGroupCell == null)
                {
                    //如果上一个单元格没有被组合过
                    if (!(upGroupCell.Cell.RowSpan > 0))
                        upGroupCell.Cell.RowSpan = 1;
                    //将他的组长度+1
                    UpGroupCell.Cell.RowSpan++;
                }
                else
                {
                    //如果之前存在组
                    UpGroupCell.SetUpGroupCell(UpGroupCell.UpGroupCell);//向上递归
                }
            }
        }

        /// <summary>
        /// Merges vertically equal cells as a hierarchy. In each row, columns from startIndex
        /// onward are compared with the row above only until the first cell that stays visible. A
        /// column therefore merges only where all earlier columns merged as well. For example, rows
        /// (A,x),(A,x),(A,y),(B,y) merge A over the first three rows and x over the first two, but
        /// not the two y cells, because B breaks the run.
        /// </summary>
        public static void SetRowGroup(HtmlTableRow[] rowList, Func<HtmlTableCell, HtmlTableCell, bool> canMerge,
                                       int startIndex)
        {
            //行合并，startIndex为起始单元格，默认为0，从第0格开始合并
            //列表第一行
            if (rowList.Length == 0)
                return;
            var colCount = rowList[0].Cells.Count;
            if (colCount <= startIndex)
                return;
            // A rowspan above 1 at startIndex means this set of rows is already grouped, and
            // merging again would double the spans.
            foreach (var row in rowList)
            {
                if (row.Cells[startIndex].RowSpan > 1)
                    return;
                //行已经进行了组合中，一切归零
            }
            List<RowGroupCell> upCells = null;
            foreach (var row in rowList)
            {
                var currentCells = new List<RowGroupCell>(colCount);
                var isFirstCell = true;
                for (var i = 0; i < colCount; i++)
                {
                    var cell = row.Cells[i];
                    var currentCell = new RowGroupCell {Cell = cell};
                    // Compares against the RowGroupCell objects of the previous row, even when
                    // they are hidden, so SetUpGroupCell can reach the head of the run.
                    if (isFirstCell && upCells != null)
                    {
                        var upCell = upCells[i];
                        if (i >= startIndex && canMerge(upCell.Cell, currentCell.Cell))
                        {
                            //列起始位置之前的单元格不进行操作，如果无法判定同一列也不进行操作
                            currentCell.SetUpGroupCell(upCell);
                        }
                    }
                    // Columns before startIndex never stop the scan. The first visible cell at or
                    // after startIndex ends merging for the rest of the row.
                    if (i >= startIndex && currentCell.Cell.Visible)
                        isFirstCell = false;//如果上一行第一个未隐藏的单元格被隐藏了（（说明第一个已经被组合） 继续进行组合
                    currentCells.Add(currentCell);
                }
                upCells = currentCells;
            }
        }

        /// <summary>
        /// Width of the lock container. CreateLockContainer falls back to Width and then to 100%
        /// when this is empty.
        /// </summary>
        public Unit LockContainerWidth
        {
            get
            {
                return GetProp("LockContainerWidth", Unit.Empty);
            }
            set
            {
                ViewState["LockContainerWidth"] = value;
            }
        }

        public Unit LockContainerHeight
        {
            get
            {
                return GetProp("LockContainerHeight", Unit.Empty);
            }
            set
            {
                ViewState["LockContainerHeight"] = value;
            }
        }
        /// <summary>
        /// Registers, once per page under the key "LockPager", a client script for the first
        /// div.DFGrid. When exactly one exists and its style has no height, it sets max-height to
        /// 80% of the window space below the div's top, with a minimum of 480px.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Any height written by CreateLockContainer, including "max-height", contains
            // "height", so a configured height is left alone.
            string script = @"
$(function(){
var lockGrid=$(""div.DFGrid:first"");
if(lockGrid.length != 1){
  return;
}
if(lockGrid.attr(""style"").indexOf(""height"")>=0){
  return;
}
var minHeight = 480;
var height = parseInt(($(window).height()-lockGrid.position().top)*0.8);
if(height<minHeight){
  height = minHeight;
}
lockGrid.css(""max-height"", height + ""px"");
});
";
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "LockPager", script, true);

        }

        /// <summary>
        /// Wrapper div used when HeaderPagerLock is on. It always gets a width style, and a height
        /// style only when LockContainerHeight or Height is set.
        /// </summary>
        private HtmlGenericControl CreateLockContainer()
        {
            var containerDiv = new HtmlGenericControl("div");
            var containerWidth = LockContainerWidth;
            if (containerWidth == Unit.Empty)
            {
                containerWidth = Width;
            }
            if (containerWidth == Unit.Empty)
            {
                containerWidth = Unit.Percentage(100);
            }
            var containerHeight = LockContainerHeight;
            if (containerHeight == Unit.Empty)
                containerHeight = Height;
            containerDiv.Style.Add(HtmlTextWriterStyle.Width, containerWidth.ToString());
            if (containerHeight != Unit.Empty)
            {
                // HTML5 pages get max-height so short tables shrink. Other pages get a fixed
                // height.
                containerDiv.Style.Add(AspUtil.IsHtml5() ? "max-height" : "height", containerHeight.ToString());
            }
            containerDiv.Attributes.Add("class", "DFGrid");
            return containerDiv;
        }

        /// <summary>
        /// Uses a Pager when paging is on, otherwise a plain count display. Both are built from
        /// TotalCount.
        /// </summary>
        private GridInfoBase CreateGridInfo()
        {
            if (AllowPaging)
            {
                var result = new Pager(TotalCount, CurrentPage);
                // Stores back whatever page the pager settled on, so later row numbering and
                // detail-row index arithmetic use that value.
                CurrentPage = result.Current;
                return result;
            }
            return new GridInfo(TotalCount);
        }

        public Unit ColumnDefaultWidth { get; set; }

        /// <summary>
        /// Emits col elements as soon as any column has a width. It switches to fixed layout only
        /// when every column has one. For example, widths ["80px","","120px"] give col tags but an
        /// auto layout at Width, or 100% when Width is empty.
        /// </summary>
        private HtmlTable CreateTable(IList<string> colWidthList)
        {
            var configuredColCount = colWidthList.Where(item => !string.IsNullOrEmpty(item)).Count();
            var existColumnWidthDefined = configuredColCount > 0;
            var everyColumnHasWidth = existColumnWidthDefined && configuredColCount == Columns.Count;
            var result = new ColGroupTable(colWidthList, existColumnWidthDefined)
            {
                CellPadding = 2,
                CellSpacing = 0,
                ID = "tbl"
            };
            // Under fixed layout the table is at least as wide as the sum of its col widths, so
            // the 1px width lets the columns alone set the total.
            if (everyColumnHasWidth)
            {
                result.Style.Add("table-layout", "fixed");
                result.Style.Add("width", "1px");
            }
            else
            {
                if (Width != Unit.Empty)
                {
                    result.Style.Add(HtmlTextWriterStyle.Width, Width.ToString());
                }
                else
                {
                    result.Style.Add(HtmlTextWriterStyle.Width, Unit.Percentage(100).ToString());
                }
            }
            result.Attributes["class"] = "DFGrid";
            return result;
        }
        /// <summary>
        /// HtmlTable that writes one col element per column, in column order, right after its
        /// opening tag. It does this only when at least one width is defined.
        /// </summary>
        private class ColGroupTable: HtmlTable
        {
            private IList<string> mColWidthList;
            private bool mExistColumnWidthDefine = false;
            public ColGroupTable(IList<string> colWidthList, bool existColumnWidthDefined)
            {
                this.mColWidthList = colWidthList;
                mExistColumnWidthDefine = existColumnWidthDefined;
            }
            protected override void RenderBeginTag(HtmlTextWriter writer)
            {
                base.RenderBeginTag(writer);
                if (mExistColumnWidthDefine)
                {
                    foreach(var colWidth in mColWidthList)
                    {
                        if (string.IsNullOrEmpty(colWidth))
                        {
                            writer.Write("<col />");
                        }
                        else
                        {
                            writer.Write(string.Format("<col width=\"{0}\" />", colWidth));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows become clickable detail rows only when a SingleClick handler is attached.
        /// </summary>
        private HtmlTableRow doCreateDetailRow(int lineNo)
        {
            return SingleClickEnabled ? new DFDetailGridRow(lineNo) : new DFGridRow();
        }

        /// <summary>
        /// Gives "DFGrid", or "DFGrid DFGrid_Lock" when enableLock is true. Detail rows call this
        /// with the column's lock state, and header rows with HeaderPagerLock.
        /// </summary>
        private static string GetCssClass(bool enableLock)
        {
            return "DFGrid" + (enableLock ? " DFGrid_Lock" : "");
        }

        private void FillHeaderRow(IList<ICell> cells, HtmlTableRow tr)
        {
            FillRow(cells, tr, GetCssClass(HeaderPagerLock), false);
        }

        /// <summary>
        /// Replaces the first sum cell, in the caller's list, with a centered label followed by
        /// that cell's own text. This happens before the row is filled.
        /// </summary>
        private void FillSumRow(IList<ICell> cells, HtmlTableRow tr, bool enableLock = false)
        {
            if (cells.Count > 0)
            {
                cells[0] = new TextCell("合　计" + cells[0].CreateControl().InnerText, "td") { Align = "center" };
            }
            string css = "DFGrid" + (enableLock ? " DFGrid_SumLock" : "");
            FillRow(cells, tr, css, true);
        }

        /// <summary>
        /// Locked leading columns get a ColLock or SumColLock class. Other sum cells get
        /// DFGrid_Sum.
        /// </summary>
        private void FillRow(IList<ICell> cells, HtmlTableRow tr, string css, bool isSum)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                var td = tr.EAdd(cells[i].CreateControl());
                if (i < LockedColumns)
                {
                    td.Attributes["class"] = css + (isSum ? " DFGrid_SumColLock" : " DFGrid_ColLock");
                }
                else
                {
                    td.Attributes["class"] = css + (isSum ? " DFGrid_Sum" : "");
                }
            }
        }

        /// <summary>
        /// Called once for each detail row after its cells are added, with the row and the data
        /// item it shows.
        /// </summary>
        public Action<HtmlTableRow, object> AfterFillDetailRow { get; set; }

        /// <summary>
        /// Expects CreateDetailRow to have set DataIndex already, because the callback below parses
        /// it.
        /// </summary>
        private void FillDetailRow(IList<ICell> cells, HtmlTableRow tr)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                var td = tr.EAdd(cells[i].CreateControl());
                td.Attributes["class"] = GetCssClass(i < LockedColumns);
                // The key column's displayed text becomes the row's rowID attribute for client
                // use.
                if (i == KeyFieldIndex)
                    tr.Attributes.Add("rowID", GetInnerText(td));
            }
            if (AfterFillDetailRow != null)
            {
                var dataIndex = int.Parse(tr.Attributes["DataIndex"]);
                // Converts the line number back to an index in this page's data. For example, with
                // RowsPerPage 20 and CurrentPage 2, DataIndex 45 gives index 5.
                var data = RealData[dataIndex - Pager.RowsPerPage * CurrentPage];
                AfterFillDetailRow(tr, data);
            }
        }

        /// <summary>
        /// Reads the text a user sees in a cell. It prefers the first child's text when that child
        /// is an HtmlGenericControl or a LinkButton, and otherwise uses the cell's own InnerText.
        /// </summary>
        private static string GetInnerText(HtmlContainerControl cell)
        {
            try
            {
                if (cell.Controls.Count != 0)
                {
                    var ctrl = cell.Controls[0] as HtmlGenericControl;
                    if (ctrl != null)
                        return ctrl.InnerText;
                    var aLink = cell.Controls[0] as LinkButton;
                    if (aLink != null)
                        return aLink.Text;
                }
                return cell.InnerText;
            }
            catch (HttpException)
            {
                // InnerText throws HttpException when the cell holds non-literal controls. Such
                // cells all yield this same text, so row grouping treats them as equal.
                return "undefined";
            }
        }

        /// <summary>
        /// The line number goes both into DataIndex and into the row constructor used for
        /// single-click rows.
        /// </summary>
        private HtmlTableRow CreateDetailRow(HtmlTable table, int lineNo)
        {
            HtmlTableRow tr = doCreateDetailRow(lineNo);
            tr.Attributes["DataIndex"] = lineNo.ToString();
            table.Rows.Add(tr);
            return tr;
        }

        private static HtmlTableRow CreateRow(HtmlTable table)
        {
            HtmlTableRow result = new DFGridRow();
            table.Rows.Add(result);
            return result;
        }

        /// <summary>
        /// Clears cached columns and all child controls first, then queries, stores the result, and
        /// rebuilds at once through EnsureChildControls.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            // Nulling both caches makes Columns run the creator again, so column definitions are
            // refreshed on every bind.
            LastColumns = null;
            mColumns = null;
            Controls.Clear();
            ClearChildState();
            // Without this reset, EnsureChildControls would skip CreateChildControls, because
            // child controls were already created during OnLoad.
            ChildControlsCreated = false;

            try
            {
                // With the stored count gone, TotalCount falls back to int.MaxValue under
                // IgnoreItemsCount, or to 0 otherwise. An explicit total-count request stores 0,
                // which overrides that default in the query settings.
                ClearTotalCount();
                if (mQueryTotalCount)
                    TotalCount = 0;
                Data = mService.GetData(NewQuerySettings());
                TotalCount = Convert.ToInt32(Data.TotalRows);
                // An unknown count (int.MaxValue) is computed from a short page. For example,
                // RowsPerPage 20, CurrentPage 3 and 7 rows give 67. An empty page after the first
                // keeps the unknown count.
                if (TotalCount == int.MaxValue &&
                     ((Data.Data.Count > 0 || Data.Data.Count == 0 && CurrentPage == 0)
                     && Data.Data.Count < Pager.RowsPerPage))
                {
                    TotalCount = CurrentPage * Pager.RowsPerPage + Data.Data.Count;
                }
                // Without paging the result is the whole set, so its length is the count.
                if (!AllowPaging)
                    TotalCount = Data.Data.Count;
                if (Data.SumData != null)
                    SumData = Data.SumData;
                IsDataBinded = true;
            }
            catch
            {
                // Marks the grid unbound before rethrowing, so later CreateChildControls and
                // Render produce no table or script.
                IsDataBinded = false;
                throw;
            }
            EnsureChildControls();
            if (AfterDataBind != null)
                AfterDataBind();
        }

        /// <summary>
        /// Range is all rows without paging. With paging it starts at CurrentPage*RowsPerPage and
        /// takes RowsPerPage rows, so page 2 of 20 starts at row 40.
        /// </summary>
        private QuerySettings NewQuerySettings()
        {
            SelectRange range = SelectRange.All;
            if (AllowPaging)
            {
                range = new SelectRange(CurrentPage * Pager.RowsPerPage, Pager.RowsPerPage);
            }
            var settings = new QuerySettings(range, SortField, SortDirection)
            {
                TotalCount = TotalCount,
            };

            return settings;
        }

        #region event SingleClick
        private static readonly object SingleClickEventKey = new object();

        /// <summary>
        /// Handles commands bubbled from the grid's child controls. Returning true stops further
        /// bubbling. An unknown command, or a Page argument that cannot be parsed, returns false
        /// and keeps bubbling.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            bool cancel = base.OnBubbleEvent(source, args);
            if (cancel)
                return true;
            var commandArgs = args as CommandEventArgs;
            if (commandArgs == null)
                return false;
            switch (commandArgs.CommandName)
            {
                case "Page":
                    return OnPage((string)commandArgs.CommandArgument);
                case "Select":
                    // The Select argument must be a boxed int line number. Any other type makes
                    // the cast throw.
                    OnSingleClick((int)commandArgs.CommandArgument);
                    return true;
                case "Sort":
                    return OnSort((string)commandArgs.CommandArgument);
                case "QueryTotalCount":
                    return OnQueryTotalCount(commandArgs);
            }
            return false;
        }

        /// <summary>
        /// Sets the flag for this request only, so the following DataBind sends a total count of 0.
        /// </summary>
        private bool OnQueryTotalCount(CommandEventArgs cmdArgs)
        {
            mQueryTotalCount = true;
            DataBind();
            return true;
        }

        private bool OnSort(string cmdArgument)
        {
            // Must run before SortField changes, because it compares the incoming field with the
            // current one.
            SetSortDirection(cmdArgument);
            SortField = cmdArgument;
            DataBind();
            return true;
        }

        /// <summary>
        /// Clicking the current sort field flips its direction. A new field always starts
        /// Descending.
        /// </summary>
        private void SetSortDirection(string cmdArgument)
        {
            if (SortField == cmdArgument)
            {
                SortDirection = SortDirection == SortDirection.Descending ? SortDirection.Ascending : SortDirection.Descending;
            }
            else
            {
                SortDirection = SortDirection.Descending;
            }
        }

        private void OnSingleClick(int lineNo)
        {
            int indexInData = lineNo;
            if (AllowPaging)
            {
                indexInData = lineNo % Pager.RowsPerPage;
            }
            CallSingleClick(Data.Data[indexInData]);
        }

        /// <summary>
        /// Next and Prev step the page. A number is treated as one-based, so "3" selects
        /// CurrentPage 2. No range check happens here, and the pager built during the rebind stores
        /// its own current page back.
        /// </summary>
        private bool OnPage(string cmdArgument)
        {
            switch (cmdArgument)
            {
                case "Next":
                    CurrentPage++;
                    break;
                case "Prev":
                    CurrentPage--;
                    break;
                default:
                    int newPage;
                    if (int.TryParse(cmdArgument, out newPage))
                    {
                        CurrentPage = newPage - 1;
                    }
                    else
                        return false;
                    break;
            }
            DataBind();
            return true;
        }

        /// <summary>
        /// Handlers are kept in the control's Events list under a private key. Attaching one also
        /// switches detail rows to the clickable row type.
        /// </summary>
        public event EventHandler<DFGridSingleClickEventArgs> SingleClick
        {
            add { Events.AddHandler(SingleClickEventKey, value); }
            remove { Events.RemoveHandler(SingleClickEventKey, value); }
        }

        private bool SingleClickEnabled
        {
            get { return Events[SingleClickEventKey] != null; }
        }

        #endregion

        #region 列超链接
        /// <summary>
        /// Kept in ViewState.
        /// </summary>
        public IDictionary<string, string> ColumnLinkUrls
        {
            set
            {
                ViewState["ColumnLinkUrls"] = value;
            }
            get
            {
                return (IDictionary<string, string>)ViewState["ColumnLinkUrls"];
            }
        }

        //超链接接收参数列表
        private IDictionary<string, IList<string>>
            mColumnLinkParamNames = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Unlike ColumnLinkUrls, this dictionary is a plain field, so it is not carried across
        /// postbacks.
        /// </summary>
        public IDictionary<string, IList<string>> ColumnLinkParamNames
        {
            get
            {
                return mColumnLinkParamNames;
            }
        }
        #endregion
        #region 直接调用方法
        /// <summary>
        /// Raises SingleClick with the clicked data item. It does nothing when no handler is
        /// attached.
        /// </summary>
        private void CallSingleClick(object data)
        {
            EventHandler<DFGridSingleClickEventArgs> handler = (EventHandler<DFGridSingleClickEventArgs>)Events[SingleClickEventKey];
            if (handler != null)
            {
                handler(this, new DFGridSingleClickEventArgs(data));
            }
        }
        #endregion

        /// <summary>
        /// The default when nothing is stored depends on IgnoreItemsCount: int.MaxValue marks the
        /// count as unknown, 0 otherwise.
        /// </summary>
        private int TotalCount
        {
            get { return ViewState.EGetProp("TotalCount", IgnoreItemsCount ? int.MaxValue : 0); }
            set { ViewState.ESetProp("TotalCount", value); }
        }

        /// <summary>
        /// A plain auto-property, not ViewState, so it must be set on every request for the
        /// TotalCount default to follow it.
        /// </summary>
        public bool IgnoreItemsCount { get; set; }

        private void ClearTotalCount()
        {
            ViewState["TotalCount"] = null;
        }

        public string GridSubKey { get; set; }

        /// <summary>
        /// Request path used for the settings key. The static override wins, and without an HTTP
        /// context a fixed test value is returned.
        /// </summary>
        internal static string Url
        {
            get
            {
                if (mUrl != null)
                    return mUrl;
                if (HttpContext.Current == null)
                    return "for test";
                return HttpContext.Current.Request.Url.AbsolutePath;
            }
            set
            {
                mUrl = value;
            }
        }
        /// <summary>
        /// Settings key: the normalized path, which must contain no query string, then "#" and
        /// GridSubKey.
        /// </summary>
        public string GridKey
        {
            get
            {
                var url = AspUtil.UrlNormalize(Url);
                PCheck.Assert(url.IndexOf('?') == -1);
                // The ?? applies to the whole concatenation. A null GridSubKey still concatenates
                // as empty, so the key ends with "#".
                return url + "#" + GridSubKey ?? string.Empty;
            }
        }

        /// <summary>
        /// Loads the settings again even if they were loaded before, unlike the lazy load in Set.
        /// </summary>
        public void ReloadSet()
        {
            mSet = DFGridSet.Load(GridKey);
        }

        public bool SetLoaded { get; set; }

        private DFGridSet mSet;
        /// <summary>
        /// Returns null when settings are disabled or there is no HTTP context. Otherwise it loads
        /// once by GridKey.
        /// </summary>
        public DFGridSet Set
        {
            get
            {
                if (!DFGridSetEnabled)
                    return null;

                if (HttpContext.Current == null)
                {
                    return null;
                }

                // SetLoaded stops repeated loads even when the load returned null.
                if (mSet == null && !SetLoaded)
                {
                    mSet = DFGridSet.Load(GridKey);
                    SetLoaded = true;
                }

                return mSet;
            }
        }

        /// <summary>
        /// Comma-joined headers of the current columns, resolved against the bound data's DFInfo.
        /// </summary>
        public string Prompts
        {
            get
            {
                return
                    string.Join(",",
                                Columns.Select(col => col.GetHeader(DFInfo)));
            }
        }

        //按照DFGridSet重新按顺序排序用户定义的表格列
        private void SortByDFGridSet(ICollection<DFColumn> columns)
        {
            // Without settings the column order from the creator stays as it is.
            if (Set == null)
                return;


            var al = new ArrayList(columns.Count);
            foreach (DFColumn col in columns)
            {
                DFColumn tmp = col;
                al.Add(tmp);
            }
            // Orders columns by the position of their header's entry in Set.Sets. Columns with no
            // entry get 0 and sort alongside the first entry.
            al.Sort(
                new DFColumnComparer((x, y) =>
                {
                    var xColSeq = GetColSequence(x.GetHeader(DFInfo));
                    var yColSeq = GetColSequence(y.GetHeader(DFInfo));
                    return xColSeq.CompareTo(yColSeq);
                }));

            // Refills the same list instance. When that list is LastColumns, the new order is
            // saved in ViewState with it.
            columns.Clear();
            foreach (object o in al)
            {
                DFColumn col = (DFColumn)o;
                columns.Add(col);
            }
        }

        /// <summary>
        /// Adapts a typed Comparison to the non-generic IComparer that ArrayList.Sort takes.
        /// </summary>
        private class DFColumnComparer : IComparer
        {
            private readonly Comparison<DFColumn> mComparison;

            public DFColumnComparer(Comparison<DFColumn> comparison)
            {
                mComparison = comparison;
            }

            public int Compare(object x, object y)
            {
                return mComparison((DFColumn)x, (DFColumn)y);
            }
        }

        /// <summary>
        /// Looks up a column's settings entry by header text and returns its index. An unknown
        /// header returns 0.
        /// </summary>
        private int GetColSequence(string prompt)
        {
            if (Set != null)
            {
                var colSet = Set[prompt];
                if (colSet != null)
                    return Set.Sets.IndexOf(colSet);
            }
            return 0;
        }
    }
}
