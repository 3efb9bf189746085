/*
 * Shows the result of a DQuery as an HTML list band. The LoadArguments passed in are run through a
 * DFDataAdapter the first time Table is read, and the header, detail and sum rows the ListBand
 * base asks for are all built from that one cached DFDataTable. Header cells show the column
 * prompts, and detail cells show each row's display string, aligned by column type. Setting
 * QueryArgs turns summing on when the arguments list sum columns.
 */
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports
{
    using System.Web.UI.HtmlControls;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using System.Collections.Generic;

    /// <summary>
    /// DQueryList显示类
    /// </summary>
    public sealed class DQueryListBand : ListBand
    {
        /// <summary>
        /// Filled on first use by the Table getter and reused for every later row, header and count
        /// request.
        /// </summary>
        DFDataTable mTable;

        LoadArguments mLoadArgs;

        /// <summary>
        /// Names of columns dropped from the filled table. They are applied only once, when Table
        /// is first filled.
        /// </summary>
        private List<string> mIgnoreColumnNames = new List<string>();

        /// <summary>
        /// Leaves QueryArgs unset. It must be assigned before any member that reads Table or the
        /// sum columns is used.
        /// </summary>
        public DQueryListBand()
            : base(1, GridLineOptions.All)
        {
        }

        public DQueryListBand(DQueryDom dquery)
            : this(new LoadArguments(dquery))
        {
        }

        public DQueryListBand(LoadArguments args)
            : this(args, 1)
        {
        }

        public DQueryListBand(LoadArguments args, int bandCols)
            : this(args, bandCols, GridLineOptions.All)
        {
        }

        public DQueryListBand(LoadArguments args, int bandCols, GridLineOptions gridLine)
            : base(bandCols, gridLine)
        {
            QueryArgs = args;
        }

        DFDataTable Table
        {
            get
            {
                // The query runs once. Names added to IgnoreColumnNames after this point do not
                // change the cached table.
                if (mTable == null)
                {
                    mTable = new DFDataAdapter(QueryArgs).Fill();
                    // Columns are removed before any header or detail row is built, so ColumnCount
                    // and the cell indexes all refer to the reduced column list.
                    foreach (string colName in mIgnoreColumnNames)
                    {
                        mTable.Columns.Remove(colName);
                    }
                }

                return mTable;
            }
        }

        /// <summary>
        /// 忽略的列名
        /// </summary>
        public List<string> IgnoreColumnNames
        {
            get { return mIgnoreColumnNames; }
        }

        protected override int TotalCount
        {
            get { return Table.Rows.Count; }
        }

        /// <summary>
        /// 查询参数
        /// </summary>
        public LoadArguments QueryArgs
        {
            get { return mLoadArgs; }

            internal set 
            {
                mLoadArgs = value;
                // Summing is on only when SumColumns is non-empty. Group sum columns alone do not
                // turn it on here.
                SumEnabled = !(value.SumColumns.Count == 0);
            }
        }

        protected override int ColumnCount
        {
            get { return Table.Columns.Count; }
        }

        protected override HtmlTableRow CreateHeaderRow()
        {
            HtmlTableRow row = new HtmlTableRow();
            for (int i = 0; i < Table.Columns.Count; i++)
            {
                row.Cells.Add(CreateHeaderCell(Table.Columns[i].Prompt, i));
            }

            return row;
        }

        protected override HtmlTableRow CreateDetailRow(int row)
        {
            HtmlTableRow htmlRow = new HtmlTableRow();
            for (int i = 0; i < Table.Columns.Count; i++)
            {
                IDFDataColumn col = Table.Columns[i];
                // Wrapping is passed as a bool, true only when WrapMode is Wrap.
                htmlRow.Cells.Add(CreateDetailCell(
                    Table.Rows[row].GetDisplayString(col),
                    Util.GetAlignByType(col), i, this.WrapMode == FendaVan.WebControls2.BillReports.WrapMode.Wrap));
            }

            return htmlRow;
        }

        protected override bool IsSumColumn(int colIndex)
        {
            // A column index counts as a sum column if it appears in either the plain or the group
            // sum list. For example, SumColumns [2] and GroupSumColumns [4] make columns 2 and 4
            // sum columns.
            return mLoadArgs.SumColumns.IndexOf(colIndex) >= 0
                || mLoadArgs.GroupSumColumns.IndexOf(colIndex) >= 0;
        }

        protected override HtmlTableCell CreateSumCell(int colIndex)
        {
            var cell = CreateCell();
            IDFDataColumn col = Table.Columns[colIndex];
            // The total comes from the table's SumRow and is formatted the same way as detail
            // cells.
            cell.InnerText = Table.SumRow.GetDisplayString(col);
            cell.Align = Util.GetAlignByType(col);
            return cell;
        }
    }
}
