/*
 * Defines the column kinds used by DFBrowseGrid. A placeholder auto column is expanded by the grid
 * into bound columns. Named browse columns keep their sort direction and data index in ViewState
 * and take alignment and summaries from the loaded data. Bound columns fix their data index at
 * creation. Extension columns draw each cell through an abstract BuildCell.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Placeholder only: DFBrowseGrid.AddColumns replaces it with one bound column per query column
    /// that is not excluded.
    /// </summary>
    public class DFBrowseGridAutoColumn : DFGridColumn
    {
        private readonly string[] mExcludeColumns;
        public bool FilterIDColumns { get; set; }

        /// <summary>
        /// With no arguments, the exclusion list is an empty array.
        /// </summary>
        public DFBrowseGridAutoColumn(params string[] excludeColumns)
        {
            mExcludeColumns = excludeColumns;
        }

        public System.Collections.Generic.IList<string> ExcludeColumns
        {
            get { return mExcludeColumns; }
        }
    }

    #region DFBrowseGridColumns

    public class DFBrowseGridColumn : DFGridColumn
    {
        private bool mSortable = true;

        private bool? mSortingDesc;

        public DFBrowseGridColumn()
        {
        }

        public DFBrowseGridColumn(string field)
        {
            Name = field;
        }

        public DFBrowseGridColumn(string field, string headerText) : this(field)
        {
            HeaderText = headerText;
        }

        private string mName;

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        internal override IDFField DFField
        {
            get { return Owner.DFInfo.Fields[Name]; }
        }

        public bool Sortable
        {
            get { return mSortable; }
            set { mSortable = value; }
        }

        internal bool? SortingDesc
        {
            get { return mSortingDesc; }
            set { mSortingDesc = value; }
        }

        protected DFBrowseGrid Grid
        {
            get { return (DFBrowseGrid)Owner; }
        }

        internal override string Title
        {
            // An empty HeaderText falls back to the field's Prompt from the loaded columns.
            get
            {
                string ret = HeaderText;
                if (ret.Length == 0) ret = DFField.Prompt;
                return ret;
            }
        }

        /// <summary>
        /// Used by DFBrowseGrid.ReBindData when the name is not among the query's columns; the
        /// returned select is appended to the cloned query.
        /// </summary>
        internal virtual IDQSelectColumn Build()
        {
            return DQSelectColumn.Field(Name);
        }

        protected override void LoadViewState(object state)
        {
            var arr = (Pair)state;
            // A null state leaves the defaults untouched; a stored null First restores an unsorted
            // column.
            if (arr == null) return;
            mSortingDesc = (bool?)arr.First;
            DataColumnIndex = (int)arr.Second;
        }

        protected override object SaveViewState()
        {
            var arr = new Pair
                          {
                              First = SortingDesc.HasValue ? (object) SortingDesc.Value : null,
                              Second = DataColumnIndex
                          };
            return arr;
        }

        internal void OnSortCommand(int colIndex)
        {
            // On the clicked column, clicks cycle from unsorted to descending, then ascending,
            // then descending; every other column is reset to unsorted.
            if (colIndex == Index) {
                if (SortingDesc == null) mSortingDesc = true;
                else mSortingDesc = !SortingDesc.Value;
            }
            else {
                SortingDesc = null;
            }
        }

        internal override string HorizontalAlign
        {
            get
            {
                // In Auto mode the alignment follows the data column's type, and it is empty until
                // data is loaded.
                if (Align != AlignMode.Auto) return base.HorizontalAlign;
                if (Grid.CurrentData == null) return "";
                return Util.GetAlignByType(Grid.CurrentData.Data.Columns[DataColumnIndex]);
            }
        }

        internal override string GetSummary()
        {
            return Util.EToDisplayString(DFField, Grid.CurrentData.Data.SumRow, CustomDisplayFormatter);
        }

        public ICustomDisplayFormatter CustomDisplayFormatter { get; set; }
    }

    internal sealed class DFBrowseGridBoundColumn : DFBrowseGridColumn
    {
        public DFBrowseGridBoundColumn(string name, int dataColumnIndex)
            : base(name)
        {
            DataColumnIndex = dataColumnIndex;
            Name = name;
        }

        internal override IDQSelectColumn Build()
        {
            throw new NotSupportedException();
        }
    }

    public abstract class DFBrowseGridExtColumn : DFGridColumn
    {
        public abstract void BuildCell(DFDataRow row, HtmlTableCell cell);

        protected DFBrowseGridExtColumn()
            : base(true)
        {
        }

        /// <summary>
        /// detailRowIndex indexes the current page's rows in the grid's CurrentData.
        /// </summary>
        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            var ret = new HtmlTableCell();
            var grid = (DFBrowseGrid)Owner;
            BuildCell(grid.CurrentData.Data.Rows[detailRowIndex], ret);
            return ret;
        }

        public override string HeaderText
        {
            get
            {
                // An empty header is replaced with a fixed placeholder string, which is stored
                // back into the base property.
                if (String.IsNullOrEmpty(base.HeaderText)) base.HeaderText = "未命名";
                return base.HeaderText;
            }
        }
    }

    #endregion
}
