/*
 * Renders a browse grid's detail rows as HTML table rows, one per row of the DFBrowseGrid's
 * current data table. GetData first turns each row into display strings, one Cell per column. When
 * row grouping is on, MergeDataCells then merges equal consecutive values column by column: it
 * nulls the covered cells and grows the RowSpan of the top cell. CreateChildControls walks the
 * resulting matrix to build rows and cells. It also wires click callbacks, highlighting and the
 * grid's data-bound hooks. DetailBrowseRow keeps each table row's DFDataRow so that checked rows
 * can later be read back.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.DataGrids
{
	#region DetailBrowseBand
	internal sealed class DetailBrowseBand : DetailBandBase
	{
		private ICustomDisplayFormatter mCustomDisplayFormatter;

		public ICustomDisplayFormatter CustomDisplayFormatter
		{
			get { return mCustomDisplayFormatter; }
			set { mCustomDisplayFormatter = value; }
		}

		/// <summary>
		/// The cast throws if Grid is not a DFBrowseGrid, so every member that reads CurrentData
		/// needs a browse grid.
		/// </summary>
		private DFDataTable CurrentData
		{
			get { return ((DFBrowseGrid)Grid).CurrentData.Data; }
		}

		#region Child Controls
		/// <summary>
		/// Rows are numbered from 0 in CurrentData, so the loop index i serves as both the data row
		/// index and the index passed to RenderDetail.
		/// </summary>
		protected override int ItemIndexFrom { get { return 0; } }

		protected override void CreateChildControls()
		{
			DFBrowseGrid dfBrowseGrid = Grid as DFBrowseGrid;
			// In the merged matrix, a null entry means the cell is covered by a rowspan from a
			// cell above it, or that the column renders itself.
			Cell[][] cells = MergeDataCells();
			for (int i = 0; i < cells.Length; i++)
			{
				Cell[] row = cells[i];
				HtmlTableRow tableRow = CreateTableRow(i);

				for (int j = 0; j < row.Length; j++)
				{
					DFGridColumn col = this.InterColumns[j];

					Cell cell = row[j];
					DFEditGridColumn editor;
					HtmlTableCell htmlTableCell;

					// Owner-rendered columns are checked first, then edit columns, which get a
					// live editor; only the remaining columns use the precomputed Cell text.
					if (col.IsOwnerRender)
					{
						htmlTableCell = col.RenderDetail(i);
					}
					else if ((editor = col as DFEditGridColumn) != null)
					{
						IDFFieldEditor ctrl = editor.CreateEditControl();

						if (col.PreferWidth != Unit.Empty)
						{
							IFullFillCellControl ffcc = ctrl as IFullFillCellControl;
							if (ffcc != null)
								ffcc.FullFillCell();
						}

						htmlTableCell = new DFEditGridDataCell(ctrl);

						if (this.Grid.OnEditColumnDetailDataBound != null)
							this.Grid.OnEditColumnDetailDataBound(col as DFEditGridColumn, this.CurrentData.Rows[i], htmlTableCell, j);
					}
					else if (cell != null)
					{
						htmlTableCell = new HtmlTableCell
						{
							Align = col.HorizontalAlign,
							InnerText = cell.Text
						};
						Util.SetRowSpan(htmlTableCell, cell.RowSpan);
					}
					else
						continue;

					this.SetDFBrowseGridCallbackEvent(dfBrowseGrid, col, htmlTableCell, i, j);
					tableRow.Cells.Add(htmlTableCell);
				}
				if (Grid is DFBrowseGrid)
				{
					DFBrowseGrid grid = (DFBrowseGrid)Grid;
					// A row counts as highlighted only when JudgeHighLight returns true; with no
					// HighLightStyles configured, bold text is used instead.
					if (grid.JudgeHighLight != null && grid.JudgeHighLight(this.CurrentData.Rows[i]))
						if (grid.HighLightStyles.Count == 0)
							tableRow.Style.Add("font-weight", "bold");
						else
						{
							foreach (var hls in grid.HighLightStyles)
							{
								tableRow.Style.Add(hls.Key, hls.Value);
							}
						}
				}

				if (Grid.OnDetailDataBound != null)
					Grid.OnDetailDataBound(tableRow, this.CurrentData.Rows[i], i);

				Controls.Add(tableRow);
			}
		}

		private void SetDFBrowseGridCallbackEvent(DFBrowseGrid grid, DFGridColumn column, HtmlTableCell cell, int rowIndex, int columnIndex)
		{
			if (grid == null)
				return;
			if (grid.CallbackColumns.Count == 0)
				return;
			if (!(column is DFBrowseGridColumn))
				return;
			if (!grid.CallbackColumns.ContainsKey((column as DFBrowseGridColumn).Name))
				return;
			cell.Style.Add(System.Web.UI.HtmlTextWriterStyle.Cursor, "hand");
			// The callback argument is "row column", for example '3 1' for the fourth row and
			// second column; the trailing return false stops the browser's default click action.
			cell.Attributes["onclick"] = Page.ClientScript.GetCallbackEventReference(this.Grid, string.Format("'{0} {1}'", rowIndex, columnIndex), "openCallbackUrl", null) + ";return false;";
		}

		public IEnumerable<DFDataRow> GetSelectedItems()
		{
			// EnsureChildControls builds the rows first; every child control is then read as a
			// DetailBrowseRow.
			EnsureChildControls();
			return Controls
				.Cast<DetailBrowseRow>()
				.Where(row => row.Checked)
				.Select(row => row.DataRow);
		}
		#endregion

		private HtmlTableRow CreateTableRow(int rowIndex)
		{
			HtmlTableRow row;
			if (this.Grid.SingleSelectionEventEnabled)
				row = new DFSingleSelectBrowseGridRow(this.CurrentData.Rows[rowIndex]);
			else
				row = new DetailBrowseRow(this.CurrentData.Rows[rowIndex]);

			DFBrowseGrid grid = this.Grid as DFBrowseGrid;
			// The rowID attribute is added when row IDs are enabled, or when a detail page or
			// print URL is set.
			if (grid.EnableRowID || !string.IsNullOrEmpty(grid.DetailPage) || !string.IsNullOrEmpty(grid.PrintUrl))
				row.Attributes.Add("rowID", grid.GetRowIDFunc(this.CurrentData.Rows[rowIndex]));
			return row;
		}

		private Cell[][] MergeDataCells()
		{
			Cell[][] matrix = GetData();
			if (((DFBrowseGrid)Grid).EnableRowsGroup &&
				!Grid.InterColumns.Any(col => col.InternalHidden)) //有隐藏列，不允许合并
				if (matrix.Length > 0 && matrix[0].Length - 1 > 0)
					MergeDataCells(matrix, 0, 0, matrix.Length);
			return matrix;
		}

		private bool MergeColumnIsOwnerRender(int index)
		{//指定的列是多坐标列
			if (InterColumns.Count <= index) return false;
			return this.InterColumns[index].IsOwnerRender;
		}

		private void MergeDataCells(Cell[][] matrix, int left, int top, int bottom)
		{
			// An owner-rendered column is not merged itself; merging continues in the next column
			// over the same row range.
			if (MergeColumnIsOwnerRender(left))
			{//多坐标列后的列不合并
				MergeDataCells(matrix, left + 1, top, bottom);
				return;
			}
			else if (left >= matrix[top].Length)
				return; //已经到达最后一列，不再合并
			// Rows from top up to bottom (exclusive) are scanned. With texts A, A, B in this
			// column, row 1 is nulled and row 0 gets RowSpan 2. When B starts a new group, the
			// next column is merged over rows 0–1 only, and after the loop over row 2 only. A
			// column therefore never merges across a group boundary of the column to its left.
			Cell cur = matrix[top][left];
			int upperMergingCellIndex = top;
			for (int i = top + 1; i < bottom; i++)
			{
				if (matrix[i][left].Text == cur.Text)
				{
					matrix[i][left] = null;
					cur.RowSpan++;
				}
				else
				{//合并新的一维
					if (left < matrix[i].Length - 1)//并未到达最后一列，需要下钻一层准备合并
						MergeDataCells(matrix, left + 1, upperMergingCellIndex, i);
					upperMergingCellIndex = i;
					cur = matrix[i][left];
				}
			}
			if (left < matrix[top].Length - 1)//并未到达最后一列，需要接着合并下一列
				MergeDataCells(matrix, left + 1, upperMergingCellIndex, bottom);
		}

		#region Data
		private Cell[][] GetData()
		{
			Cell[][] cellMatrix = new Cell[CurrentData.Rows.Count][];
			for (int i = 0; i < CurrentData.Rows.Count; i++)
			{
				Cell[] row = new Cell[InterColumns.Count];
				for (int j = 0; j < InterColumns.Count; j++)
				{
					// Owner-rendered and edit columns keep a null Cell because they build their
					// own contents in CreateChildControls.
					if (!InterColumns[j].IsOwnerRender
						&& !(InterColumns[j] is DFEditGridColumn))
					{
						DFBrowseGridColumn col = InterColumns[j] as DFBrowseGridColumn;
						// A column's own formatter is used unless it is absent or is the grid
						// itself; otherwise the band-level CustomDisplayFormatter is passed to the
						// decimal-aware conversion.
						if (col != null && col.CustomDisplayFormatter != null
							&& col.CustomDisplayFormatter != Grid)
						{//自身的格式有效
							row[j] = new Cell(
								Util.EValueToDisplayString(
									InterColumns[j].DFField,
									CurrentData.Rows[i][InterColumns[j].DataColumnIndex],
									col.CustomDisplayFormatter));
						}
						else
						{
							row[j] = new Cell(
								Util.EDecimalValueToDisplayString(
									InterColumns[j].DFField,
									CurrentData.Rows[i][InterColumns[j].DataColumnIndex],
									CustomDisplayFormatter));
						}
					}
				}
				cellMatrix[i] = row;
			}
			return cellMatrix;
		}

		private sealed class Cell
		{
			public readonly string Text;
			/// <summary>
			/// RowSpan starts at 1 and is raised once for each equal cell merged below this one.
			/// </summary>
			public int RowSpan;

			public Cell(string text)
			{
				this.Text = text;
				this.RowSpan = 1;
			}
		}
		#endregion


		/// <summary>
		/// 返回包含的行数
		/// </summary>
		public override int Rows { get { return Controls.Count; } }
	}
	#endregion

	#region DetailBrowseRow
	internal class DetailBrowseRow : HtmlTableRow
	{
		private readonly DFDataRow mRow;

		public DetailBrowseRow(DFDataRow row)
		{
			mRow = row;
		}

		public DFDataRow DataRow
		{
			get { return mRow; }
		}

		/// <summary>
		/// 获取该行是否被选中
		/// </summary>
		public bool Checked
		{
			get
			{
				HtmlInputCheckBox checkBox = Cells[0].Controls[0] as HtmlInputCheckBox;
				// The first control of the first cell must be the multi-selection checkbox;
				// PCheck.IsNotNull guards the case where multi-selection is not enabled.
				PCheck.IsNotNull(checkBox, "不能在没有启动多选的情况下，访问GetSelectedItems()");
				return checkBox.Checked;
			}
		}
	}
	#endregion
}
