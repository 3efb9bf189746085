/*
 * Renders a list of records as an HTML table in which several records share each row. Each record
 * fills one block of adjacent cells, one cell per chosen field. Records run down the rows of a
 * block, then continue at the top of the next block. If only one of Rows or Cols is given, the
 * other is derived from the record count and written back to the property. An optional totals row
 * is added, and after filling, a title row is inserted at the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports {
	///<summary>表格一行显示多条记录的带区</summary>
	public class OneRowMultiRecordsBand : Band {
		///<summary>显示列信息</summary>
		IList<Tuple<String, IDFField>> columnsInfos;
		///<summary>实际显示列数</summary>
		int realCols;
		///<summary>要显示的对象类型信息</summary>
		private DFInfo dfInfo;

		///<summary>行数</summary>
		public Int32? Rows { get; set; }
		///<summary>列数</summary>
		public Int32? Cols { get; set; }
		///<summary>数据来源集合</summary>
		public IList List { get; set; }
		///<summary>要显示的字段名列表</summary>
		public String ColumnNames { get; set; }
		///<summary>需要合计的字段名列表</summary>
		public String SumColumnNames { get; set; }

		internal override Control CreateControls(BillReport report) {
			var sumColumnNames = SumColumnNames ?? String.Empty;
			// Names are split on spaces and commas with empty entries dropped, so "Qty, Amount"
			// yields two names.
			var sumCols = sumColumnNames.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

			if (this.ItemType == null)
				throw new Exception("ItemType is null");

			this.dfInfo = DFInfo.Get(this.ItemType);

			if (String.IsNullOrEmpty(ColumnNames)) {
				throw new Exception("没有选择显示的字段");
			}

			this.columnsInfos = new List<Tuple<String, IDFField>>();
			foreach (var columnName in this.ColumnNames.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				this.columnsInfos.Add(new Tuple<String, IDFField>(columnName, this.dfInfo.Fields[columnName]));
			}

			if (Cols == null && Rows == null) {
				throw new Exception("行列不能全为空");
			}

			var columns = columnsInfos.Count;
			if (columns == 0) {
				throw new Exception("没有定义显示列");
			}
			var records = List.Count;

			// When both are set, they are used as given.
			if (Rows != null && Cols != null) {

			} else if (Rows != null) {
				// Rounded up: 10 records with Rows 3 gives Cols 3, and since 9 < 10, Cols becomes
				// 4. The derived value stays on the property, so a later call sees both set.
				Cols = records / Rows;
				if (Rows * Cols < records) {
					Cols++;
				}
			} else if (Cols != null) {
				Rows = records / Cols;
				if (Rows * Cols < records) {
					Rows++;
				}
			}

			// Cells per row equals blocks times fields, so 4 blocks of 2 fields gives 8 cells.
			realCols = (Int32)Cols * columns;

			var table = new Table();
			table.Style.Add("border-collapse", "collapse");
			table.Attributes["border"] = "1";
			table.Attributes["bordercolor"] = "black";
			table.Width = Unit.Percentage(100);
			// One extra row is reserved for totals when any sum column is named.
			for (int i = 0; i < Rows + (sumCols.Length > 0 ? 1 : 0); i++) {
				var row = new TableRow();
				for (int j = 0; j < realCols; j++) {
					var cell = new TableCell();
					row.Cells.Add(cell);
				}
				table.Rows.Add(row);
			}

			var rowIndex = 0;
			var colIndex = 0;

			// Record k lands in row k % Rows of block k / Rows. With Rows 3, the fourth record
			// starts block 1 at row 0.
			foreach (object o in List) {
				for (int i = 0; i < columns; i++) {
					var tableRow = table.Rows[rowIndex];
					var tableCell = tableRow.Cells[colIndex * columns + i];
					tableCell.Text = columnsInfos[i].Item2.ToDisplayString(o);
				}
				rowIndex++;
				if (rowIndex == Rows) {
					rowIndex = 0;
					colIndex++;
				}
			}

			if (sumCols.Length > 0) {
				// After the loop, colIndex points one block past the end when the last block is
				// full, so it is clamped back to the last block. With 9 records, Rows 3 and Cols
				// 3, it ends at 3 and becomes 2.
				if (colIndex > Cols - 1) {
					colIndex = (Int32)Cols - 1;
				}
				for (int i = 0; i < columns; i++) {
					var fieldInfo = columnsInfos[i];
					if (Array.IndexOf(sumCols, fieldInfo.Item1) < 0)
						continue;
					// Row index Rows is the totals row, because the title row has not been
					// inserted yet. Cell 0 gets the label, and a summed field placed in cell 0
					// overwrites it.
					var tableRow = table.Rows[(Int32)Rows];
					tableRow.Cells[0].Text = "合计:";
					var tableCell = table.Rows[(Int32)Rows].Cells[colIndex * columns + i];
					var field = fieldInfo.Item2;
					// The sum is computed over the whole list, not only the records in the last
					// block.
					tableCell.Text = field.ValueToDisplayString(Util.ComputeSum(List, field));
				}
			}

			// Inserting the title row last keeps the row indices used above free of an offset.
			// Headers repeat per block as prompt plus block number, such as "Qty1", "Qty2".
			var titleRow = new TableRow();
			table.Rows.AddAt(0, titleRow);
			for (int i = 0; i < (Int32)Cols; i++) {
				for (int j = 0; j < columns; j++) {
					var tableCell = new TableCell();
					titleRow.Cells.Add(tableCell);
					tableCell.Text = String.Format("{0}{1}", columnsInfos[j].Item2.Prompt, i + 1);

				}
			}

			return table;
		}

		///<summary>数据项类型</summary>
		public Type ItemType { get; set; }
	}
}
