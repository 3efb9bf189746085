/*
 * Base ASP.NET control for a data grid that renders as an HTML table and is driven from the
 * browser by a script object. Subclasses supply the data, the columns (AddColumns), the detail
 * band and the paging behaviour. The base gathers those columns and the tab columns into one
 * internal list, then hides and reorders them using per-grid settings looked up by GridKey and a
 * shared invisible-columns file. It then builds header, detail, optional sum, and pager or tail
 * bands. DataBind has to succeed with data ready before child controls, rendering or the startup
 * script do anything. Scalar settings and packed boolean flags live in ViewState, and column state
 * travels next to the base state in a Pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataForm.Util;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{
    using DataGrids;
    using System.IO;

    public abstract class DFGridBase : Control, INamingContainer, IEnumerable, IGridWithSet
    {
        /// <summary>
        /// Identity keys into the control's Events list; SingleSelectionEvent is protected so
        /// subclasses can register handlers under it, which SingleSelectionEventEnabled then
        /// reports.
        /// </summary>
        protected static readonly object SingleSelectionEvent = new object();
        private static readonly object PagerCreatingEvent = new object();
        public const string MultiSelectionCommandName = "MultiSelect";

        /// <summary>
        /// Bit masks inside the single "Flags" integer kept in ViewState; the flag properties below
        /// pass the same values as literals to GetFlag and SetFlag.
        /// </summary>
        private const int MASK_CRNAVIGATION = 0x1;
        private const int MASK_DATABINDED = 0x4;
        private const int MASK_ALLOWPAGING = 0x8;
        private const int MASK_DISABLECLIENTSCRIPT = 0x10;
        protected const int MASK_BASE = 0x10;


        private readonly IList<string> mValueColumns = new LazyList<string, List<string>>();
        /// <summary>
        /// Stores the row as text, replacing the default "first", and keeps the column index; both
        /// are written unchanged as the DefaultSelectedRow and DefaultSelectedColIndex table
        /// attributes. For example, (3, 2) renders DefaultSelectedRow="3" and
        /// DefaultSelectedColIndex="2".
        /// </summary>
        public void setDefautlSelectedCell(int row, int col)
        {
            this.DefaultSelectedRow = row.ToString();
            this.mDefaultSelectedColIndex = col;
        }
        public IList<string> ValueColumns
        {
            get { return mValueColumns; }
        }

        private Func<object, bool> mFilterSumRowFunc;
        public Func<object, bool> FilterSumRowFunc
        {
            get => this.mFilterSumRowFunc;
            set => this.mFilterSumRowFunc = value;
        }

        /// <summary>
        /// Returns to page 0 and clears the sort direction on browse columns. It walks
        /// mInterColumns directly, so it neither triggers AddColumns nor applies deferred column
        /// state; if the list is still empty, only the page index is reset.
        /// </summary>
        public virtual void Reset()
        {
            this.CurrentPageIndex = 0;
            foreach (var c in mInterColumns)
            {
                var browseGridColumn = c as DFBrowseGridColumn;
                if (browseGridColumn != null)
                {
                    browseGridColumn.SortingDesc = null;
                }
            }
        }

        private Action<DFEditGridColumn, object, HtmlTableCell, int> mOnEditColumnDetailDataBound;
        public Action<DFEditGridColumn, object, HtmlTableCell, int> OnEditColumnDetailDataBound
        {
            get => this.mOnEditColumnDetailDataBound;
            set => this.mOnEditColumnDetailDataBound = value;
        }

        private Action<IDFFieldEditor> mInitFieldEditor;
        public Action<IDFFieldEditor> InitFieldEditor
        {
            get => this.mInitFieldEditor;
            set => this.mInitFieldEditor = value;
        }

        private Action<HtmlTableRow, object, int> mOnDetailDataBound;
        public Action<HtmlTableRow, object, int> OnDetailDataBound
        {
            get => this.mOnDetailDataBound;
            set => this.mOnDetailDataBound = value;
        }

        private readonly List<DFGridColumn> mColumns = new List<DFGridColumn>();
        private readonly List<DFGridTab> mTabs = new List<DFGridTab>();
        protected string DefaultSelectedRow = "first";
        int mDefaultSelectedColIndex;
        private bool mEnableColsGroup = true;

        /// <summary>
        /// The column collection is bound to this grid. Saved grid settings are switched on
        /// automatically only when AspUtil.IsHtml5 reports false; otherwise Set returns null until
        /// DFGridSetEnabled is set.
        /// </summary>
        protected DFGridBase()
        {
            this.mInterColumns = new DFGridColumnCollection(this);

            if (!AspUtil.IsHtml5())
            {
                this.DFGridSetEnabled = true;
            }
        }

        public Unit Width
        {
            get
            {
                // Unit.Empty when never set; RenderAttributes emits a width style only when the
                // value differs from Unit.Empty.
                return this.GetProp<Unit>("Width", Unit.Empty);
            }
            set
            {
                ViewState["Width"] = value;
            }
        }
        public int PageSize
        {
            // On the first read the configured "DFDataGrid_PageSize" is copied into ViewState
            // through the setter, so later reads skip the config; a missing entry gives 30. A
            // ParameterCheckException also yields 30 but stores nothing, so the config is
            // consulted again on the next read.
            get
            {
                try
                {
                    object o = ViewState["PageSize"];
                    if (o != null) return (int)o;
                    int pageSize = (int?)Config.Current["DFDataGrid_PageSize"] ?? 30;
                    PageSize = pageSize;
                    return pageSize;
                }
                catch (ParameterCheckException)
                {
                    return 30;
                }
            }
            set
            {
                ViewState["PageSize"] = value;
            }
        }
        public int CurrentPageIndex
        {
            get
            {
                // Stored with PutProp, so page 0 removes the key rather than saving it, and a
                // missing key reads back as 0.
                return GetProp("CurrentPageIndex", 0);
            }
            set
            {
                PutProp("CurrentPageIndex", value, 0);
            }
        }

        public bool AllowPaging
        {
            // Kept inverted in the 0x8 bit so that an unset Flags value of 0 means paging is on.
            get
            {
                return !GetFlag(0x8);
            }
            set
            {
                SetFlag(0x8, !value);
            }
        }

        public bool CrNavigation
        {
            get
            {
                return GetFlag(0x1);
            }
            set
            {
                SetFlag(0x1, value);
            }
        }

        public bool DisableClientScript
        {
            get
            {
                return GetFlag(0x10);
            }
            set
            {
                SetFlag(0x10, value);
            }
        }

        /// <summary>
        /// True when at least one column sums; reading InterColumns can build the column list as a
        /// side effect.
        /// </summary>
        private bool EnableSum
        {
            get
            {
                foreach (var column in InterColumns)
                    if (column.SumMode == SumMode.Sum)
                        return true;
                return false;
            }
        }
        bool mDisableEnterHotKey;
        public bool DisableEnterHotKey
        {
            get => this.mDisableEnterHotKey;
            set => this.mDisableEnterHotKey = value;
        }
        bool mNextRowOnEnter;
        public bool NextRowOnEnter
        {
            get => this.mNextRowOnEnter;
            set => this.mNextRowOnEnter = value;
        }
        string mLastRowOnDown;
        public string LastRowOnDown
        {
            get => this.mLastRowOnDown;
            set => this.mLastRowOnDown = value;
        }

        bool mShowLineNo;
        public bool ShowLineNo
        {
            get => this.mShowLineNo;
            set => this.mShowLineNo = value;
        }

        public IList<DFGridColumn> Columns
        {
            get
            {
                return mColumns;
            }
        }
        public IList<DFGridTab> Tabs
        {
            get
            {
                return mTabs;
            }
        }
        /// <summary>
        /// NextPage and PrevPage pass the current index plus or minus one without range checks, so
        /// TurnToPage decides what an out-of-range page means.
        /// </summary>
        protected abstract void TurnToPage(int page);
        protected abstract bool IsDataReady { get; }
        private void NextPage()
        {
            TurnToPage(CurrentPageIndex + 1);
        }
        private void PrevPage()
        {
            TurnToPage(CurrentPageIndex - 1);
        }
        /// <summary>
        /// The argument is "Next", "Prev" or a page number; "4" goes to TurnToPage(4), and any
        /// other text makes int.Parse throw FormatException.
        /// </summary>
        protected void OnPageCommand(CommandEventArgs dge)
        {
            var cmd = (string)dge.CommandArgument;
            if (string.CompareOrdinal(cmd, "Next") == 0) NextPage();
            else if (string.CompareOrdinal(cmd, "Prev") == 0) PrevPage();
            else TurnToPage(int.Parse(cmd));
        }
        /// <summary>
        /// The base handler gets the first chance. Only CommandEventArgs named "Page" are consumed
        /// here. Every other command returns false, so it keeps bubbling to the parent controls.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            bool result = base.OnBubbleEvent(source, args);
            if (result) return true;
            var dge = args as CommandEventArgs;
            if (dge == null) return false;
            var commandName = dge.CommandName;
            switch (commandName)
            {
                case "Page":
                    OnPageCommand(dge);
                    return true;
            }
            return false;
        }

        string mGridSubKey;
        public string GridSubKey
        {
            get => this.mGridSubKey;
            set => this.mGridSubKey = value;
        }
        /// <summary>
        /// Static, so a value set here overrides the request path for every grid in the process;
        /// with no HttpContext and no override, the fixed text "for test" is returned.
        /// </summary>
        static string mUrl;
        internal static string Url
        {
            get
            {
                if (mUrl != null)
                {
                    return mUrl;
                }
                if (HttpContext.Current == null) return "for test";
                return HttpContext.Current.Request.Url.AbsolutePath;
            }
            set
            {
                mUrl = value;
            }
        }


        /// <summary>
        /// Identifies this grid for saved settings and the invisible-columns table: normalized
        /// path, "#", the optional sub key, then "##" and the UI theme id when present. With
        /// normalized path U, sub key "main" and theme 7 the key is U#main##7; with neither it is
        /// U#. The assert requires the normalized path to contain no query string.
        /// </summary>
        public string GridKey
        {
            get
            {
                var url = AspUtil.UrlNormalize(Url);
                PCheck.Assert(url.IndexOf('?') == -1);
                long? uiThemeID = AspUtil.GetUIThemeID();
                return AspUtil.UrlNormalize(Url) + "#" + (GridSubKey ?? string.Empty) +
                    (uiThemeID == null ? "" : "##" + uiThemeID.ToString());
            }
        }
        /// <summary>
        /// Builds the list on first use: subclass columns from AddColumns first, then each tab's
        /// columns in tab order. View state that LoadViewState or DataBind put aside is applied at
        /// most once, before tracking starts, so it lands on the freshly created columns.
        /// </summary>
        internal IList<DFGridColumn> InterColumns
        {
            get
            {
                if (mInterColumns.Count == 0)
                {
                    AddColumns();
                    foreach (var tab in Tabs)
                        foreach (var col in tab.Columns)
                            AddColumn(col);
                }
                var state = ((IStateManager)mInterColumns);
                if (!state.IsTrackingViewState && mInterColumnStates != null)
                {
                    state.LoadViewState(mInterColumnStates);
                    state.TrackViewState();
                }
                return mInterColumns;
            }
        }

        bool mDFGridSetEnabled;
        public bool DFGridSetEnabled
        {
            get => this.mDFGridSetEnabled;
            set => this.mDFGridSetEnabled = value;
        }
        /// <summary>
        /// Reloads settings even when DFGridSetEnabled is off, and clears the column list so the
        /// next InterColumns access rebuilds it. PreferWidthGridSet is then recomputed and written
        /// back to ViewState.
        /// </summary>
        public void ReloadSet()
        {
            mSet = DFGridSet.Load(GridKey);
            mInterColumns.Clear();
            PreferWidthGridSet = GetPreferWidthFromSet();
        }
        DFGridSet mSet;
        bool mSetLoaded;
        private bool SetLoaded
        {
            get => this.mSetLoaded;
            set => this.mSetLoaded = value;
        }
        /// <summary>
        /// Loads at most once per control instance; SetLoaded stops repeated loads when
        /// DFGridSet.Load returned null.
        /// </summary>
        public DFGridSet Set
        {
            get
            {
                if (!DFGridSetEnabled)
                    return null;
                if (mSet == null && !SetLoaded)
                {
                    this.mSet = DFGridSet.Load(GridKey);
                    SetLoaded = true;
                }
                return mSet;
            }
        }


        /// <summary>
        /// Shared by all grids and incremented with Interlocked, so each rendered grid gets a
        /// distinct script variable name such as _dg1 or _dg2.
        /// </summary>
        private static int mVarCounter = 0;

        object mInterColumnStates;
        readonly IList<DFGridColumn> mInterColumns;

        /// <summary>
        /// Column titles joined with commas in the current internal order, which SortByDFGridSet
        /// may have changed.
        /// </summary>
        public string Prompts
        {
            get { return string.Join(",", InterColumns.Select(col => col.Title)); }
        }

        /// <summary>
        /// Process-wide table from grid key to hidden column titles, parsed from the settings file;
        /// the watcher empties it when the file's directory changes.
        /// </summary>
        private static IDictionary<string, ICollection<string>> mInvisibleColumnsHash;
        private static FileSystemWatcher mWatcher;

        /// <summary>
        /// A column is hidden when the config lists its title under this GridKey, or when the saved
        /// set marks it invisible; otherwise InternalHidden is set to false, so earlier hiding is
        /// undone. Deletion, multi-selection and custom extension columns are skipped and keep
        /// whatever InternalHidden they had.
        /// </summary>
        private void FilterOutColumns(IEnumerable<DFGridColumn> columns)
        {
            ICollection<string> invisibleCols;
            bool isInvisible = false;
            if (InvisibleColumnsHash.TryGetValue(GridKey, out invisibleCols))
            {
                isInvisible = true;
            }
            foreach (DFGridColumn col in columns)
            {
                if (col is DeletionColumn || col is MultiSelectionColumn || col is DFBrowseGridCustomExtColumn)
                {
                    continue;
                }
                col.InternalHidden = (isInvisible && invisibleCols.Contains(col.Title)) || Invisible(col.Title);
            }
        }

        private bool Invisible(string title)
        {
            if (this.Set != null)
            {
                DFGridColumnSet cs = this.Set[title];
                if (cs != null)
                    return cs.InVisible;
            }
            return false;
        }

        private bool IsDataBinded
        {
            get
            {
                return GetFlag(0x4);
            }
            set
            {
                SetFlag(0x4, value);
            }
        }

        /// <summary>
        /// Sealed so every bind follows this sequence. On a rebind, column state is saved and then
        /// columns, child controls and child state are cleared, so the next InterColumns access
        /// rebuilds the columns and reapplies that state. The flag is raised before ReBindData and
        /// dropped again if it throws, so CreateChildControls and Render skip a half-bound grid.
        /// When data is not ready, nothing is cleared and the earlier binding stays.
        /// </summary>
        public sealed override void DataBind()
        {
            base.DataBind();
            if (!IsDataReady) return;
            if (IsDataBinded)
            {
                mInterColumnStates = ((IStateManager)this.mInterColumns).SaveViewState();
                mInterColumns.Clear();
                Controls.Clear();
                ClearChildState();
                ChildControlsCreated = false;
            }
            IsDataBinded = true;
            try
            {
                ReBindData();
            }
            catch
            {
                IsDataBinded = false;
                throw;
            }
        }

        protected abstract void ReBindData();
        internal abstract DFGridBand CreateDetailBand();
        internal abstract IList InterData { get; }
        protected abstract void AddColumns();
        internal abstract PagerInfo PagerInfo { get; }
        internal abstract IDFInfo DFInfo { get; }
        internal abstract IDFGridEditor GridEditor { get; }
        /// <summary>
        /// Band order matters: Header reads Controls[0] and Details reads Controls[1]. Hiding any
        /// column turns off column grouping. Paging chooses between the pager band and the plain
        /// tail band.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (!IsDataBinded)
                return;
            if (GridKey != null)
            {
                FilterOutColumns(InterColumns);
            }
            SortByDFGridSet();
            if (InterColumns.Any(item => item.InternalHidden))
            {
                EnableColsGroup = false;
            }
            Controls.Add(new HeaderBand());
            Controls.Add(CreateDetailBand());
            if (EnableSum)
                Controls.Add(new SumBand());
            if (AllowPaging)
                Controls.Add(CreatePagerBand());
            else
                Controls.Add(new TailBand());
        }

        /// <summary>
        /// The band receives whatever PagerCreating handlers are combined at the moment it is
        /// created.
        /// </summary>
        private DFGridBand CreatePagerBand()
        {
            return new PagerBand((EventHandler<DFGridPagerCreatingEventArgs>)Events[PagerCreatingEvent]);
        }

        public event EventHandler<DFGridPagerCreatingEventArgs> PagerCreating
        {
            add { Events.AddHandler(PagerCreatingEvent, value); }
            remove { Events.RemoveHandler(PagerCreatingEvent, value); }
        }
        /// <summary>
        /// Calls EnsureChildControls before indexing; Details does not, so callers must make sure
        /// the bands already exist.
        /// </summary>
        DFGridBand Header
        {
            get
            {
                EnsureChildControls();
                return (DFGridBand)Controls[0];
            }
        }

        GridLayout mGridLayout;
        public GridLayout GridLayout
        {
            get => this.mGridLayout;
            set => this.mGridLayout = value;
        }

        DetailBandBase Details
        {
            get
            {
                return (DetailBandBase)Controls[1];
            }
        }
        /// <summary>
        /// Runs only for bound, ready grids. Script column indices are positions in InterColumns,
        /// hidden ones included, so they line up with the client's columns array. Sums are emitted
        /// only for visible columns with a non-empty summary, and hidden columns get setHardHidden.
        /// Tabs add their own script and end with endAddTabs; without tabs the grid just calls
        /// update. The registration key is ClientID, so a grid registers its script once per page.
        /// </summary>
        private void GenScript()
        {
            if (!IsDataBinded || !IsDataReady) return;
            string varName = "_dg" + Interlocked.Increment(ref mVarCounter);
            var script = new System.Text.StringBuilder();

            script.Append("var " + varName + "=new UI.DFDataGrid(document.getElementById('" + ClientID + "'));");
            if (EnableSum)
            {
                script.Append("new UI.DFDataGrid.SumRow(");
                script.Append(varName);
                script.Append(");");
                for (int i = 0; i < InterColumns.Count; i++)
                {
                    if (InterColumns[i].InternalHidden)
                    {
                        continue;
                    }
                    string sum = InterColumns[i].GetSummary();
                    if (!string.IsNullOrEmpty(sum))
                    {
                        script.Append(varName);
                        script.Append(".columns[");
                        script.Append(i);
                        script.Append("].sum='");
                        script.Append(sum);
                        script.Append("';");
                    }
                }
            }
            for (int i = 0; i < InterColumns.Count; i++)
            {
                if (InterColumns[i].InternalHidden)
                {
                    script.Append(varName);
                    script.Append(".columns[");
                    script.Append(i);
                    script.Append("].setHardHidden();");
                }
            }

            if (Tabs.Count > 0)
            {
                foreach (DFGridTab gridTab in Tabs)
                {
                    script.Append(gridTab.GenScript(this, varName));
                }
                script.Append(varName);
                script.Append(".tabZone.endAddTabs();");
            }
            else
            {
                script.Append(varName);
                script.Append(".update();");
            }

            Page.ClientScript.RegisterStartupScript(Type<DFGridBase>.V, ClientID, script.ToString(), true);
        }
        /// <summary>
        /// Virtual so subclasses can add table attributes; it writes nothing unless the grid is
        /// bound and ready. ItemBeginIndex is the header row count and ItemEndIndex adds the detail
        /// rows: one header row and 20 detail rows give 1 and 21. The post-back reference lets the
        /// client send the "MultiSelect" command when Enter is pressed.
        /// </summary>
        protected virtual void RenderAttributes(System.Web.UI.HtmlTextWriter writer)
        {
            if (!IsDataBinded || !IsDataReady) return;
            if (!DisableClientScript)
            {
                writer.AddAttribute("ExtFuncs", Details.GenClientExtFuncs());
            }
            writer.AddAttribute("TABINDEX", "1");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (MultiSelectionEnabled)
            {
                writer.AddAttribute("EnableMultiSelection", "true");
                writer.AddAttribute("onEnterPressed", Page.ClientScript.GetPostBackEventReference(this, MultiSelectionCommandName));
            }
            writer.AddAttribute("ItemBeginIndex", Header.Rows.ToString());
            int itemEndIndex = Header.Rows + Details.Rows;
            writer.AddAttribute("ItemEndIndex", itemEndIndex.ToString());
            if (CrNavigation)
                writer.AddAttribute("crNavigation", "true");
            if (DisableEnterHotKey)
                writer.AddAttribute("DisableEnterHotKey", "true");
            if (NextRowOnEnter)
            {
                writer.AddAttribute("NextRowOnEnter", "true");
            }
            if (!string.IsNullOrEmpty(LastRowOnDown))
            {
                writer.AddAttribute("LastRowOnDown", LastRowOnDown);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute("cols", InterColumns.Count.ToString());
            writer.AddAttribute("class", "dfDataGrid");
            if (Width != Unit.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            writer.AddAttribute("DefaultSelectedRow", DefaultSelectedRow.ToString());
            writer.AddAttribute("DefaultSelectedColIndex", mDefaultSelectedColIndex.ToString());
        }
        /// <summary>
        /// Writes the table start tag with its attributes, then the col elements, then the bands,
        /// then closes the table; the startup script is registered last.
        /// </summary>
        protected sealed override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (!IsDataBinded) return;

            RenderAttributes(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Table);

            SetColWidth(writer);

            base.Render(writer);
            writer.RenderEndTag();

            GenScript();
        }

        /// <summary>
        /// Writes one col element per visible column, in InterColumns order. A non-empty saved
        /// width from PreferWidthGridSet wins over the column's PreferWidth; with neither, a bare
        /// col is written. A saved "120px" gives &lt;col width=120px/&gt;.
        /// </summary>
        private void SetColWidth(TextWriter writer)
        {
            foreach (DFGridColumn col in InterColumns)
            {
                if (col.InternalHidden)
                {
                    continue;
                }
                if (PreferWidthGridSet.Keys.Contains(col.Title) && !PreferWidthGridSet[col.Title].IsEmpty)
                    writer.Write("<col width=" + PreferWidthGridSet[col.Title] + "/>");
                else
                {
                    if (!col.PreferWidth.IsEmpty)
                        writer.Write("<col width=" + col.PreferWidth + "/>");
                    else
                        writer.Write("<col/>");
                }
            }
        }

        Boolean mMultiSelectionEnabled;
        public bool MultiSelectionEnabled
        {
            get => this.mMultiSelectionEnabled;
            set => this.mMultiSelectionEnabled = value;
        }

        /// <summary>
        /// Second stays null when the grid was never bound, so no column state is written.
        /// </summary>
        protected override object SaveViewState()
        {
            var pair = new Pair();
            pair.First = base.SaveViewState();
            if (IsDataBinded)
                pair.Second = ((IStateManager)InterColumns).SaveViewState();
            return pair;
        }

        /// <summary>
        /// Columns may not exist yet when state loads. In that case the state is kept in
        /// mInterColumnStates until InterColumns builds them. The check reads mInterColumns so that
        /// it does not trigger AddColumns.
        /// </summary>
        protected override void LoadViewState(object state)
        {
            var pair = (Pair)state;
            base.LoadViewState(pair.First);
            if (mInterColumns.Count > 0)
                ((IStateManager)InterColumns).LoadViewState(pair.Second);
            else mInterColumnStates = pair.Second;
        }

        /// <summary>
        /// Tracking waits for the columns to exist; for deferred state, InterColumns starts
        /// tracking after applying it.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (mInterColumns.Count > 0)
                ((IStateManager)InterColumns).TrackViewState();
        }

        /// <summary>
        /// ColIndex always equals the column's position in the list; SortByDFGridSet re-adds every
        /// column to renumber them.
        /// </summary>
        protected void AddColumn(DFGridColumn col)
        {
            col.ColIndex = mInterColumns.Count;
            mInterColumns.Add(col);
        }
        /// <summary>
        /// Computed once and then kept in ViewState, so later postbacks reuse it until ReloadSet or
        /// the setter replaces it.
        /// </summary>
        public IDictionary<string, Unit> PreferWidthGridSet
        {
            get
            {
                if (ViewState["PreferWidthGridSet"] == null)
                    ViewState["PreferWidthGridSet"] = GetPreferWidthFromSet();
                return (IDictionary<string, Unit>)ViewState["PreferWidthGridSet"];
            }
            set
            {
                ViewState["PreferWidthGridSet"] = value;
            }
        }

        /// <summary>
        /// Empty when there is no saved set or no columns yet. When titles repeat, the first column
        /// with that title wins. A title whose saved width fails Unit.Parse gets no entry.
        /// </summary>
        IDictionary<string, Unit> GetPreferWidthFromSet()
        {
            var dic = new Dictionary<string, Unit>();
            if (Set == null)
                return dic;
            if (mInterColumns.Count == 0)
            {
                return dic;
            }
            foreach (var col in InterColumns)
            {
                Unit width;
                if (!dic.ContainsKey(col.Title) && UnitTryParse(GetCellWidth(col.Title), out width))
                    dic.Add(col.Title, width);
            }
            return dic;
        }

        /// <summary>
        /// Any exception from Unit.Parse becomes false with Unit.Empty.
        /// </summary>
        static bool UnitTryParse(string width, out Unit unit)
        {
            try
            {
                unit = Unit.Parse(width);
                return true;
            }
            catch (Exception)
            {
                unit = Unit.Empty;
                return false;
            }
        }

        string GetCellWidth(string title)
        {
            if (this.Set != null)
            {
                DFGridColumnSet cs = this.Set[title];
                if (cs != null)
                    return cs.Width;
            }
            return null;
        }

        /// <summary>
        /// Example: Flags 0x9 (CrNavigation on, paging off); SetFlag(0x8, false) leaves 0x1, which
        /// turns paging back on. Flags always holds a value once set, even 0.
        /// </summary>
        protected bool GetFlag(int mask)
        {
            return (GetProp("Flags", 0) & mask) != 0;
        }
        protected void SetFlag(int mask, bool val)
        {
            int flags = GetProp("Flags", 0);
            if (val) flags |= mask;
            else flags &= ~mask;
            ViewState["Flags"] = flags;
        }

        /// <summary>
        /// The first build starts the watcher if the settings file is valid and then parses it.
        /// After FileChanged nulls the field, the next read parses again. EnsureInitialized
        /// publishes a single result even if threads race.
        /// </summary>
        private static IDictionary<string, ICollection<string>> InvisibleColumnsHash
        {
            get
            {
                return LazyInitializer.EnsureInitialized(ref mInvisibleColumnsHash, () =>
                {
                    if (mWatcher == null && DFGridSettingsParser.IsValidConfig)
                    {
                        StartWatcher();
                    }
                    return DFGridSettingsParser.Parse();
                });
            }
        }

        /// <summary>
        /// The watcher covers the whole directory of the settings file and has no name filter. Any
        /// write or delete there therefore clears the cache.
        /// </summary>
        private static void StartWatcher()
        {
            mWatcher = new FileSystemWatcher(Path.GetDirectoryName(DFGridSettingsParser.ConfigFile))
            {
                NotifyFilter = NotifyFilters.LastWrite
            };
            mWatcher.Changed += FileChanged;
            mWatcher.Deleted += FileChanged;
            mWatcher.EnableRaisingEvents = true;
        }

        private static void FileChanged(object sender, FileSystemEventArgs e)
        {
            mInvisibleColumnsHash = null;
        }

        #region Implementation of IEnumerable

        /// <summary>
        /// Enumerates the declared Columns, not the internal list. Together with Add, this lets a
        /// grid take columns through collection-initializer syntax.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Columns.GetEnumerator();
        }

        #endregion
        #region Implementation of ICollection<DFGridColumn>

        public void Add(DFGridColumn column)
        {
            Columns.Add(column);
        }

        #endregion

        /// <summary>
        /// Columns found in the saved set are ordered by their position in Set.Sets. A column
        /// missing from the set compares by its index in the list being sorted. List.Sort is not
        /// stable, so columns with equal keys can swap. The internal list is then refilled through
        /// AddColumn, which renumbers ColIndex.
        /// </summary>
        protected void SortByDFGridSet()
        {
            if (Set == null) return;
            var list = new List<DFGridColumn>(InterColumns.Count);
            foreach (var col in InterColumns)
                list.Add(col);
            list.Sort((x, y) =>
            {
                int txIndex = GetColSequence(x.Title);
                if (txIndex == -1)
                {
                    txIndex = list.IndexOf(x);
                }
                int tyIndex = GetColSequence(y.Title);
                if (tyIndex == -1)
                {
                    tyIndex = list.IndexOf(y);
                }
                return txIndex.CompareTo(tyIndex);
            });
            InterColumns.Clear();
            foreach (var col in list)
                AddColumn(col);
        }

        /// <summary>
        /// Position of the title's entry in Set.Sets, or -1 when there is no set or no entry.
        /// </summary>
        private int GetColSequence(string prompt)
        {
            if (this.Set != null)
            {
                DFGridColumnSet cs = this.Set[prompt];
                if (cs != null)
                    return this.Set.Sets.IndexOf(cs);
            }
            return -1;
        }


        internal bool SingleSelectionEventEnabled
        {
            get
            {
                return Events[SingleSelectionEvent] != null;
            }
        }

        internal bool EnableColsGroup
        {
            get
            {
                return mEnableColsGroup;
            }
            set
            {
                mEnableColsGroup = value;
            }
        }

        #region MVCDictionary and MutableSafeList
        /// <summary>
        /// A missing key gives the default. A stored value of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected T GetProp<T>(string key, T defaultValue)
        {
            object val = ViewState[key];
            if (val == null)
            {
                return defaultValue;
            }
            return (T)val;
        }

        /// <summary>
        /// A value equal to the default removes the key, so defaults never take space in ViewState
        /// and read back through GetProp's default.
        /// </summary>
        protected void PutProp<T>(string key, T value, T defaultValue)
            where T : IEquatable<T>
        {
            if (Equals(value, defaultValue))
            {
                ViewState.Remove(key);
            }
            else
            {
                ViewState[key] = value;
            }
        }

        /// <summary>
        /// Identical references, including two nulls, count as equal. A null x against a non-null y
        /// is unequal. Anything else uses IEquatable&lt;T&gt;.Equals.
        /// </summary>
        private static bool Equals<T>(T x, T y)
            where T : IEquatable<T>
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null)
            {
                return false;
            }
            return x.Equals(y);
        }
        #endregion
    }
}
