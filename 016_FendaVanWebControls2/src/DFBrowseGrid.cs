/*
 * Shows a query's results as a paged, sortable grid, loaded through an IDFDataTableEditor or a
 * CustomDataLoader. AddColumns expands auto columns into bound columns that point at query column
 * positions. ReBindData clones the query, appends any missing select columns, applies the page
 * range and sort, loads the data and works out the total count. It then runs the filters and
 * pushes the data to the detail band. Query arguments, loaded data, count, sort state and callback
 * URLs live in ViewState, and row commands bubble up and trigger a rebind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebControls2.DataGrids;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2
{
    public class DFBrowseGrid : DFGridBase, IPostBackEventHandler, IDFGridEditor, ICustomDisplayFormatter,ICallbackEventHandler
    {
        #region Flags and row ID

        /// <summary>
        /// Bits in the base class's flag set, read and written through GetFlag/SetFlag.
        /// </summary>
        private const int MASK_ROWSGROUP = 32;
        private const int MASK_ENABLEDCUSTOMDISPLAYFORMAT = 64;

        /// <summary>
        /// Null means DefaultGetRowIDFunc is used; the getter hides that choice.
        /// </summary>
        private Func<DFDataRow, string> mGetRowIDFunc;

        private bool mEnableRowID;

        #endregion

        private readonly IDFDataTableEditor mEditor;
        private readonly IDictionary<string, string> _highLightStyles = new Dictionary<string, string>();

        public Action<DFBrowseGridColumn> AfterAutoColumnAdded;

        private bool mQueryTotalCount;

        private DetailBrowseBand mDetailBand;

        private string mCallbackResult = string.Empty;

        /// <summary>
        /// Uses the first cell of the row as its ID, so a null first cell gives "" and the value 42
        /// gives "42".
        /// </summary>
        private static readonly Func<DFDataRow, string> DefaultGetRowIDFunc = row => (row[0] ?? string.Empty).ToString();

        #region DFBrowseGrid Constructors

        public DFBrowseGrid(IDFDataTableEditor editor)
            : this(editor, (LoadArguments)null)
        {
        }

        public DFBrowseGrid(IDFDataTableEditor editor, DQueryDom dquery)
            : this(editor, new LoadArguments(dquery))
        {
        }

        public DFBrowseGrid(IDFDataTableEditor editor, LoadArguments args)
        {
            PCheck.IsNotNullA(editor, "loader");
            mEditor = editor;
            // Args may be null; IsDataReady then reports false until LoadArguments or Query is
            // assigned.
            LoadArguments = args;
        }

        #endregion

        #region highlight

        public Func<DFDataRow, bool> JudgeHighLight { get; set; }

        public IDictionary<string, string> HighLightStyles {
            get { return _highLightStyles; }
        }

        public Func<DFDataRow, string> GetRowIDFunc {
            get {
                if (mGetRowIDFunc == null) return DefaultGetRowIDFunc;
                return mGetRowIDFunc;
            }
            // Assigning null restores the default first-cell behaviour.
            set {
                mGetRowIDFunc = value;
            }
        }

        public bool EnableRowID {
            get { return mEnableRowID; }
            set { mEnableRowID = value; }
        }

        #endregion

        #region DFBrowseGrid Fields

        private bool mAllowDeletion;
        private bool mStoreQueryInPage;

        #endregion

        public bool AllowDeletion
        {
            get { return mAllowDeletion; }
            set { mAllowDeletion = value; }
        }

        /// <summary>
        /// Clearing the sort direction stops the next ReBindData from prepending an order-by;
        /// SortingDataColumnIndex is left in ViewState but is ignored while SortingDesc is null.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            SortingDesc = null;
        }

        /// <summary>
        /// CommandArgument carries the row's position as a string within the current page's rows,
        /// not within the whole result; int.Parse throws on anything non-numeric.
        /// </summary>
        private void OnDeleteCommand(CommandEventArgs dge)
        {
            int index = int.Parse((string)dge.CommandArgument);
            DFEditor.Delete(CurrentData.Data.Rows[index]);
            DataBind();
        }

        public DQueryDom Query
        {
            get
            {
                if (LoadArguments == null) return null;
                return LoadArguments.DQuery;
            }
            // Replaces the whole LoadArguments, so SumColumns and GroupSumColumns set on the
            // previous arguments are not carried over.
            set { LoadArguments = new LoadArguments(value); }
        }

        /// <summary>
        /// With the key removed, the TotalCount getter falls back to its default: Int32.MaxValue
        /// with IgnoreItemsCount, otherwise 0.
        /// </summary>
        private void ClearTotalCount()
        {
            ViewState["TotalCount"] = null;
        }

        /// <summary>
        /// Holds the arguments actually sent to the loader by the last ReBindData, including the
        /// page range, sort and appended columns.
        /// </summary>
        public LoadArguments LastQuery
        {
            get { return (LoadArguments)this.ViewState["LastQuery"]; }
            set { this.ViewState["LastQuery"] = value; }
        }

        public LoadArguments LoadArguments
        {
            get
            {
                return (LoadArguments)ViewState["LoadArgs"];
            }
            set { ViewState["LoadArgs"] = value; }
        }

        internal IDFDataTableEditor DFEditor
        {
            get { return mEditor; }
        }

        /// <summary>
        /// Kept in ViewState, so the loaded page survives postbacks and serves callbacks, deletes
        /// and selection without reloading.
        /// </summary>
        public PagedDFDataTable CurrentData
        {
            get
            {
                return (PagedDFDataTable)ViewState["CurrentData"];
            }
            set
            {
                ViewState["CurrentData"] = value;
            }
        }

        public bool StoreQueryInPage
        {
            get { return mStoreQueryInPage; }
            set { mStoreQueryInPage = value; }
        }

        public bool EnableRowsGroup
        {
            get
            {
                return GetFlag(MASK_ROWSGROUP);
            }
            set
            {
                SetFlag(MASK_ROWSGROUP, value);
            }
        }

        public void GetFromUI()
        {
            EnsureChildControls();
            mDetailBand.GetFromUI();
        }

        /// <summary>
        /// Multi-selection and deletion columns come first, then the declared columns in order.
        /// LoadArguments must be set, because its DQuery is read before the loop.
        /// </summary>
        protected override void AddColumns()
        {
            if (MultiSelectionEnabled) AddColumn(new MultiSelectionColumn());
            if (AllowDeletion) AddColumn(new DeletionColumn());

            DQueryDom dquery = LoadArguments.DQuery;
            foreach (DFGridColumn col in Columns)
            {
                DFBrowseGridAutoColumn autocol = col as DFBrowseGridAutoColumn;
                if (autocol != null)
                {
                    // Each kept query column becomes a bound column whose data index is its query
                    // position, so skipping leaves gaps. With [OrderID, Name, DeptID, Amount] and
                    // FilterIDColumns set, Name gets index 1 and Amount gets index 3.
                    for (int i = 0; i < dquery.Columns.Count; i++)
                    {
                        if (autocol.ExcludeColumns.Contains(dquery.Columns[i].Name))
                        {
                            continue;
                        }

                        if (autocol.FilterIDColumns) {
                            // EndsWith here is case-sensitive, so "DeptID" is skipped but "DeptId"
                            // is kept.
                            if (dquery.Columns[i].Name.EndsWith("ID")) continue;
                        }

                        DFBrowseGridBoundColumn col2 = new DFBrowseGridBoundColumn(dquery.Columns[i].Name, i);
                        col2.CustomDisplayFormatter = this;

                        // SumColumns holds query positions, matching i.
                        if (LoadArguments.SumColumns.IndexOf(i) != -1)
                            col2.SumMode = SumMode.Sum;


                        AddColumn(col2);

                        // Lets the caller adjust each generated column after it is added, for
                        // example its header or format.
                        if (AfterAutoColumnAdded != null) {
                            this.AfterAutoColumnAdded(col2);
                        }

                    }
                }
                else if (col is DFBrowseGridDFTableAutoColumn) {
                    // This column kind takes its columns from the loaded table, so it loads once
                    // with the stored arguments if no data is in ViewState yet.
                    if (CurrentData == null) {
                        CurrentData = this.mEditor.Load(LoadArguments);
                    }
                    int i = 0;
                    foreach (IDFDataColumn dataColumn in CurrentData.Data.Columns) {
                        AddColumn(new DFBrowseGridBoundColumn(dataColumn.Name, i)
                        {
                            Sortable = false, CustomDisplayFormatter = this
                        });
                        i++;
                    }
                }
                else AddColumn(col);
            }
        }

        protected override bool IsDataReady
        {
            get
            {
                return LoadArguments != null;
            }
        }

        public Action<DFDataTable> DataFilter { get; set; }

        public Action<PagedDFDataTable> PagedDataFilter { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on the first column with that name; returns -1 when there is
        /// none.
        /// </summary>
        private static int FindNameIndex(DQueryDom dom, string name)
        {
            for (int i = 0; i < dom.Columns.Count; i++) if (dom.Columns[i].Name == name) return i;
            return -1;
        }

        protected override void ReBindData()
        {
            // With QueryTotalCount set, 0 is stored explicitly, so the loader receives 0 rather
            // than the Int32.MaxValue default that IgnoreItemsCount would give.
            ClearTotalCount();
            if (mQueryTotalCount) TotalCount = 0;

            // Works on a clone so the page range, sort and appended columns never change the
            // stored LoadArguments query; the sum lists are copied for the same reason.
            DQueryDom dquery = (DQueryDom)LoadArguments.DQuery.Clone();
            LoadArguments args = new LoadArguments(dquery);
            foreach (int c in LoadArguments.SumColumns) args.SumColumns.Add(c);
            foreach (int c in LoadArguments.GroupSumColumns) args.GroupSumColumns.Add(c);

            // Appended columns are numbered from the original column count onward. For example,
            // with 3 query columns, two missing names get indexes 3 and 4.
            int nsc = LoadArguments.DQuery.Columns.Count;
            foreach (DFGridColumn col in InterColumns)
            {
                DFBrowseGridColumn bcol = col as DFBrowseGridColumn;
                if (bcol != null)
                {
                    // ReBindData skips bound columns before calling Build, since they already know
                    // their index. Other browse columns are found by name or appended through
                    // Build().
                    if (!(bcol is DFBrowseGridBoundColumn))
                    {
                        bcol.DataColumnIndex = FindNameIndex(dquery, bcol.Name);
                        if (bcol.DataColumnIndex < 0)
                        {
                            bcol.DataColumnIndex = nsc++;
                            IDQSelectColumn field = bcol.Build();
                            dquery.Columns.Add(field);
                        }

                        if (col.SumMode == SumMode.Sum) args.SumColumns.Add(col.DataColumnIndex);
                    }
                }
                
                // Edit columns resolve the same way but always append a plain field select.
                DFEditGridColumn ecol = col as DFEditGridColumn;
                if (ecol != null)
                {
                    ecol.DataColumnIndex = FindNameIndex(dquery, ecol.Name);
                    if (ecol.DataColumnIndex < 0)
                    {
                        ecol.DataColumnIndex = nsc++;
                        IDQSelectColumn field = DQSelectColumn.Field(ecol.Name);
                        dquery.Columns.Add(field);
                    }

                    if (col.SumMode == SumMode.Sum) args.SumColumns.Add(col.DataColumnIndex);
                }

            }

            if (AllowPaging)
            {
                // The range is (offset, count): page index 2 with PageSize 20 gives offset 40 and
                // 20 rows.
                dquery.Range = new Forks.EnterpriseServices.SqlDoms.SelectRange(PageSize * CurrentPageIndex, PageSize);
            }

            if (SortingDesc != null)
            {
                // The sort is inserted ahead of any existing ordering so the clicked column takes
                // precedence; the index refers to the cloned query's columns.
                dquery.OrderBy.AddFirstSort(DQOrderByExpression.Create(dquery.Columns[SortingDataColumnIndex].Expression, SortingDesc.Value));
            }

            // Passes the previous count (0, Int32.MaxValue or a known total) on to the loader.
            args.TotalCount = TotalCount;

            if (CustomDataLoader == null)
            {
                CurrentData = DFEditor.Load(args);
            }
            else
            {
                CurrentData = CustomDataLoader.Load(DFEditor, args);
            }

            TotalCount = Convert.ToInt32(CurrentData.TotalCount);
            int rows = CurrentData.Data.Rows.Count;
            // Without paging, the count is simply the rows returned. With paging and an unknown
            // count (Int32.MaxValue), a short page marks the last page, so page 3, size 20 and 7
            // rows gives 3*20+7=67. A full page, or an empty page past the first, leaves the count
            // unknown.
            if (!AllowPaging) TotalCount = rows;
            else if (TotalCount == Int32.MaxValue && (rows > 0 || rows == 0 && CurrentPageIndex == 0) && rows < PageSize)
            {
                TotalCount = CurrentPageIndex * PageSize + rows;
            }

            // The filters run after the count is fixed and before the band is filled,
            // PagedDataFilter first on the paged wrapper, then DataFilter on the inner table.
            if (PagedDataFilter != null)
            {
                PagedDataFilter(CurrentData);
            }

            if (DataFilter != null) DataFilter(CurrentData.Data);
            ApplyToUI();

            LastQuery = args;
        }

        public ICustomDFBrowseGridDataLoader CustomDataLoader { get; set; }

        private void ApplyToUI()
        {
            EnsureChildControls();
            mDetailBand.ApplyToUI();
        }

        private int TotalCount
        {
            // Int32.MaxValue stands for an unknown count when IgnoreItemsCount is set.
            // IgnoreItemsCount is a plain property, not kept in ViewState.
            get { return ViewState.EGetProp<int>("TotalCount", IgnoreItemsCount ? Int32.MaxValue : 0); }
            set { ViewState.ESetProp<int>("TotalCount", value); }
        }

        public bool IgnoreItemsCount { get; set; }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            // The base class gets the first chance; only CommandEventArgs with these four names
            // are consumed here.
            bool retval = base.OnBubbleEvent(source, args);
            if (retval) return true;

            var args2 = args as CommandEventArgs;
            if (args2 == null) return false;

            switch (args2.CommandName)
            {
                case "Sort":
                    OnSortCommand(args2);
                    return true;
                case "Select":
                    OnSingleSelectCommand(args2);
                    return true;
                case "Delete":
                    OnDeleteCommand(args2);
                    return true;
                case "QueryTotalCount":
                    OnQueryTotalCount(args2);
                    return true;
            }
            return false;
        }

        public bool QueryTotalCount
        {
            get
            {
                return mQueryTotalCount;
            }
            set
            {
                mQueryTotalCount = value;
            }
        }

        private void OnQueryTotalCount(CommandEventArgs dge)
        {
            // mQueryTotalCount is a plain field, so the count request applies to this request's
            // rebind only.
            mQueryTotalCount = true;
            DataBind();
        }

        #region SingleSimpleSelection

        public event EventHandler<DFBrowseGridItemEventArgs> SingleSelection
        {
            add { Events.AddHandler(SingleSelectionEvent, value); }
            remove { Events.RemoveHandler(SingleSelectionEvent, value); }
        }

        private void OnSingleSelectCommand(CommandEventArgs dge)
        {
            // The Select command's argument must be the DFDataRow itself.
            CallSingleSelection(new DFBrowseGridItemEventArgs((DFDataRow)dge.CommandArgument));
        }

        /// <summary>
        /// If a handler throws, the exception goes to IServerPage.OnException when the page
        /// implements it; otherwise it is rethrown.
        /// </summary>
        private void CallSingleSelection(DFBrowseGridItemEventArgs e)
        {
            var handler = (EventHandler<DFBrowseGridItemEventArgs>)Events[SingleSelectionEvent];
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception exp)
                {
                    IServerPage cur = Page as IServerPage;
                    if (cur != null) cur.OnException(exp);
                    else throw;
                }
            }
        }

        #endregion

        protected override void TurnToPage(int newPageIndex)
        {
            // Out-of-range page indexes are ignored; PageCount comes from PagerInfo and therefore
            // from TotalCount.
            if (newPageIndex >= 0 && newPageIndex < PagerInfo.PageCount)
            {
                CurrentPageIndex = newPageIndex;
                DataBind();
            }
        }

        #region Column Sorting

        /// <summary>
        /// Null means unsorted, true means descending and false means ascending.
        /// </summary>
        private bool? SortingDesc {
            get { return (bool?)ViewState["SortingDesc"]; }
            set { ViewState["SortingDesc"] = value; }
        }

        private int SortingDataColumnIndex {
            get {
                var p = ViewState["SortingDataColumnIndex"];
                return p == null ? 0 : (int)p;
            }
            set { ViewState["SortingDataColumnIndex"] = value; }
        }

        /// <summary>
        /// colIndex is the grid column position (Index). Each browse column either toggles or
        /// clears its direction, so the clicked one ends up with a direction, and its data index
        /// and direction are saved for ReBindData.
        /// </summary>
        private void OnSortCommand(CommandEventArgs dge)
        {
            this.EnsureChildControls();

            int colIndex = int.Parse(dge.CommandArgument.ToString());
            foreach (DFGridColumn col in InterColumns)
            {
                DFBrowseGridColumn elem = col as DFBrowseGridColumn;
                if (elem != null) elem.OnSortCommand(colIndex);
            }

            DFBrowseGridColumn sortingCol = GetSortingColumn();
            SortingDesc = sortingCol.SortingDesc;

            SortingDataColumnIndex = sortingCol.DataColumnIndex;
            DataBind();
        }

        /// <summary>
        /// Returns the first browse column with a direction, or null when none is sorted.
        /// </summary>
        internal DFBrowseGridColumn GetSortingColumn()
        {
            foreach (DFGridColumn col in InterColumns)
            {
                DFBrowseGridColumn elem = col as DFBrowseGridColumn;
                if (elem != null && elem.SortingDesc != null) return elem;
            }
            return null;
        }

        #endregion

        public string DetailPage
        {
            get { return this.GetProp<string>("DetailPage", string.Empty); }
            set { this.PutProp<string>("DetailPage", value, string.Empty); }
        }

        public string DetailPageTarget
        {
            get { return this.GetProp<string>("DetailPageTarget", string.Empty); }
            set { this.PutProp<string>("DetailPageTarget", value, string.Empty); }
        }

        public string PrintUrl
        {
            get { return this.GetProp<string>("PrintUrl", string.Empty); }
            set { this.PutProp<string>("PrintUrl", value, string.Empty); }
        }

        public IEnumerable<DFDataRow> GetSelectedItems()
        {
            this.EnsureChildControls();
            // Returns an empty array when no detail band has been created.
            return mDetailBand == null ? new DFDataRow[0] : mDetailBand.GetSelectedItems();
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // Only the multi-selection argument, compared ordinally, raises an event; other
            // arguments are ignored.
            if (String.CompareOrdinal(eventArgument, MultiSelectionCommandName) == 0)
                CallMultiSelection(EventArgs.Empty);
        }

        #region MultiSelection

        private static readonly object MultiSelectionEvent = new object();

        public event EventHandler<EventArgs> MultiSelection
        {
            add { Events.AddHandler(MultiSelectionEvent, value); }
            remove { Events.RemoveHandler(MultiSelectionEvent, value); }
        }

        private void CallMultiSelection(EventArgs e)
        {
            var handler = (EventHandler<EventArgs>)Events[MultiSelectionEvent];
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception exp)
                {
                    IServerPage cur = Page as IServerPage;
                    if (cur != null) cur.OnException(exp);
                    else throw;
                }
            }
        }

        #endregion

        internal override DFGridBand CreateDetailBand()
        {
            // Keeps the band so ApplyToUI, GetFromUI and GetSelectedItems can reach it, and makes
            // the grid its display formatter.
            return mDetailBand = new DetailBrowseBand { CustomDisplayFormatter = this };
        }

        internal override PagerInfo PagerInfo
        {
            // Built fresh on each access from the current page size, count and page index.
            get { return new PagerInfo(PageSize, TotalCount, CurrentPageIndex); }
        }

        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            base.RenderAttributes(writer);

            if (DetailPage.Length != 0) writer.AddAttribute("DetailPage", DetailPage);
            if (DetailPageTarget.Length != 0) writer.AddAttribute("DetailPageTarget", DetailPageTarget);
            if (PrintUrl.Length != 0) writer.AddAttribute("printUrl", PrintUrl);

            // One edit column is enough to add the attribute, so the loop stops at the first one.
            foreach (DFGridColumn c in InterColumns) if (c is DFEditGridColumn)
                {
                    writer.AddAttribute("DisableMouseTracking", "true");
                    break;
                }
        }

        internal override IDFInfo DFInfo
        {
            get { return CurrentData.Data.Columns; }
        }

        internal override IList InterData
        {
            get { return CurrentData.Data.Rows; }
        }

        internal override IDFGridEditor GridEditor
        {
            get { return this; }
        }

        #region IDFGridEditor Members

        bool IDFGridEditor.CanDelete(object rowData)
        {
            return DFEditor.CanDelete((DFDataRow)rowData);
        }

        DFGridSelectionType IDFGridEditor.GetDefaultSelection(object rowData)
        {
            // A false EnableSelection returns Disabled before DefaultSelection is checked.
            if (EnableSelection != null && !EnableSelection((DFDataRow)rowData)) return DFGridSelectionType.Disabled;
            if (DefaultSelection != null && DefaultSelection((DFDataRow)rowData)) return DFGridSelectionType.Select;
            return DFGridSelectionType.None;
        }

        #endregion

        public Func<DFDataRow, bool> DefaultSelection { get; set; }

        public Func<DFDataRow, bool> EnableSelection { get; set; }

        #region ICustomDisplayFormatter

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Serializes Query with LosFormatter, URL-encodes the text and emits it as the startup
            // script variable _ListQuery; the last argument wraps the script in script tags.
            if (StoreQueryInPage && Query != null)
            {
                StringBuilder buf = new StringBuilder();
                using (StringWriter stringWriter = new StringWriter(buf)) new LosFormatter().Serialize(stringWriter, Query);
                Page.ClientScript.RegisterStartupScript(typeof(DFBrowseGrid), "QueryInPage", "var _ListQuery='" + HttpUtility.UrlEncode(buf.ToString()) + "';", true);
            }
        }

        public bool EnabledCustomDisplayFormat
        {
            get
            {
                return GetFlag(MASK_ENABLEDCUSTOMDISPLAYFORMAT);
            }
            set
            {
                SetFlag(MASK_ENABLEDCUSTOMDISPLAYFORMAT, value);
            }
        }

        public string CustomDisplayFormatString
        {
            get { return this.GetProp<string>("CustomDisplayFormatString", string.Empty); }
            set { this.PutProp<string>("CustomDisplayFormatString", value, string.Empty); }
        }

        bool ICustomDisplayFormatter.Enabled
        {
            get { return EnabledCustomDisplayFormat; }
        }

        string ICustomDisplayFormatter.FormatString
        {
            get { return CustomDisplayFormatString; }
        }

        Func<object, string> ICustomDisplayFormatter.FormatMethod
        {
            // No format method is supplied; formatting relies on the flag and the format string
            // only.
            get { return null; }
        }

        #endregion

        #region ICallbackEventHandler

        public string GetCallbackResult()
        {
            return mCallbackResult;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            // The argument is "row column", for example "3 5"; extra spaces are dropped. The row
            // index refers to the current page's rows, and the column index to InterColumns, which
            // includes any selection and deletion columns.
            string[] temp = eventArgument.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int rowIndex = Convert.ToInt32(temp[0]);
            int columnIndex = Convert.ToInt32(temp[1]);

            DFBrowseGridCallbackResult result = new DFBrowseGridCallbackResult();
            result.Arguments = LoadArguments;
            result.RowData = (DFDataRow)InterData[rowIndex];
            result.ColumnIndex = columnIndex;
            result.Title = InterColumns[columnIndex].Title;
            // The column at that index must be a browse column, whose Name is used to look up the
            // URL in CallbackColumns.
            result.ColumnName = ((DFBrowseGridColumn)InterColumns[columnIndex]).Name;

            string callbackUrl = CallbackColumns[result.ColumnName];
            if (callbackUrl.StartsWith("~") || callbackUrl.StartsWith("/"))
                callbackUrl = AspUtil.ToGlobal(callbackUrl);

            // The result is persisted, its key is added as the CallbackID URL parameter, and a
            // timestamp is appended; GetCallbackResult then returns this URL.
            mCallbackResult = AspUtil.AddTimeStampToUrl(AspUtil.UpdateUrlParam(callbackUrl, "CallbackID", AspUtil.SaveToPersistenceMedium(result).ToString()));
        }

        public Dictionary<string, string> CallbackColumns
        {
            get 
            {
                // Created lazily in ViewState so column-name-to-URL entries persist across
                // postbacks.
                if (ViewState["CallbackColumns"] == null)
                {
                    ViewState["CallbackColumns"] = new Dictionary<string, string>();
                }
                return (Dictionary<string, string>)ViewState["CallbackColumns"]; ; 
            }
        }


        #endregion
    }


}
