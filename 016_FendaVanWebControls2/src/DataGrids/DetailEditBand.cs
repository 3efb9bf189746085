/*
 * Builds the editable detail rows of a DFEditGrid from the grid's InterData list, limited to the
 * current page when paging is on. Each column's cell is either owner-rendered or holds a field
 * editor, read-only or editable depending on the grid's Editor for that field and item.
 * GetSelectedItems maps checked rows back to their data items and copies the UI values into them.
 * ApplyToUI optionally merges equal value-label cells into row groups after the base class applies
 * values.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

using System;
using System.Collections;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.DataGrids
{
	#region DetailEditBand
	internal sealed class DetailEditBand : DetailBandBase
	{
		#region Data
		private IList Data
		{
			get { return Grid.InterData; }
		}

		private int mItemIndexFrom = -1;
		protected override int ItemIndexFrom
		{
			get
			{
				// The page bounds are cached on first read using -1 as a sentinel, so later pager
				// changes are not seen by this band instance. For example, CurrentPage 2 and
				// PageSize 10 give a start of 20.
				if (mItemIndexFrom == -1)
					mItemIndexFrom = Grid.PagerInfo.CurrentPage
						* Grid.PagerInfo.PageSize;
				return mItemIndexFrom;
			}
		}

		private int mItemIndexEnd = -1;
		private int ItemIndexEnd
		{
			get
			{
				if (mItemIndexEnd == -1)
				{
					// Continuing the example with 25 items, the end is Min(25, 30) = 25; without
					// paging it is simply Data.Count.
					mItemIndexEnd = Grid.AllowPaging
						? Math.Min(Data.Count,
							(Grid.PagerInfo.CurrentPage + 1) * Grid.PagerInfo.PageSize)
						: Data.Count;
				}
				return mItemIndexEnd;
			}
		}
		#endregion

		#region Child Controls
		protected override void CreateChildControls()
		{
			for (int i = ItemIndexFrom; i < ItemIndexEnd; i++)
			{
				#region User defined conformation
				object dataItem = Data[i];
				DFEditGrid grid = (DFEditGrid)Grid;
				// ConformRowData can swap in a different object, and that object is what the row,
				// the editors and the hooks receive.
				if (grid.ConformRowData != null)
					dataItem = grid.ConformRowData(dataItem);
				#endregion
				EditDetailRow row;
				if (Grid.SingleSelectionEventEnabled)
					row = new DFSingleSelectEditGridRow((DFEditGrid)Grid, dataItem);
				else
					row = new EditDetailRow((DFEditGrid)Grid, dataItem);
				HtmlTableCell cell;
				foreach (DFGridColumn col in InterColumns)
				{
					if (col.IsOwnerRender)
					{
						cell = col.RenderDetail(i);
					}
					else
					{
						DFEditGridColumn editColumn = col as DFEditGridColumn;
						// Any column that is not owner-rendered must be an edit column;
						// PCheck.IsNotNull rejects anything else.
						PCheck.IsNotNull(editColumn);

						cell = CreateDataItemCell(editColumn, dataItem);
						if (this.Grid.OnEditColumnDetailDataBound != null)
							this.Grid.OnEditColumnDetailDataBound(editColumn, dataItem, cell, i);
					}
					row.Cells.Add(cell);
				}
				Controls.Add(row);
				if (Grid.OnDetailDataBound != null)
					grid.OnDetailDataBound(row, dataItem, i);
			}
		}

		private static bool CanMerge(HtmlTableCell cell1, HtmlTableCell cell2)
		{
			// Two cells merge only when each holds exactly one control, both are DFValueLabel, and
			// their Value properties compare equal with ==.
			if (cell1.Controls.Count != 1 || cell2.Controls.Count != 1) return false;
			DFValueLabel editor1 = cell1.Controls[0] as DFValueLabel;
			DFValueLabel editor2 = cell2.Controls[0] as DFValueLabel;
			if (editor1 == null || editor2 == null) return false;
			return editor1.Value == editor2.Value;
		}

		private void MergeCells()
		{
			HtmlTableRow[] rows = new HtmlTableRow[Controls.Count];
			int i = 0;
			foreach (HtmlTableRow row in Controls)
			{
				rows[i++] = row;
			}
			// The last argument is 1 when the editor allows deletion and 0 otherwise.
			DFGrid.SetRowGroup(rows, CanMerge,
				((DFEditGrid)Grid).Editor.AllowDeletion ? 1 : 0);
		}

		private DFEditGridDataCell CreateDataItemCell(DFEditGridColumn col,
			object obj)
		{
			// Editability is decided per field and per data item, so the same column can mix
			// read-only and editable cells.
			bool readOnly = !((DFEditGrid)Grid).Editor.IsEditable(col.DFField, obj);
			IDFFieldEditor ctrl = readOnly
				? col.CreateReadonlyControl()
				: col.CreateEditControl();
			ctrl.Readonly = readOnly;
			DFEditGridDataCell retVal = new DFEditGridDataCell(ctrl);
			if (readOnly)
				retVal.Align = col.HorizontalAlign;
			if (col.PreferWidth != Unit.Empty)
			{
				IFullFillCellControl ffcc = retVal.Editor as IFullFillCellControl;
				if (ffcc != null) ffcc.FullFillCell();
			}

			ILayoutable layout = retVal.Editor as ILayoutable;
			// The layout's width is written back to the shared column, so the width reported by
			// the last row built is the one that remains.
			if (layout != null)
				col.PreferWidth = layout.PreferWidth;

			if (Grid.InitFieldEditor != null)
			{
				Grid.InitFieldEditor(ctrl);
			}

			return retVal;
		}
		#endregion
		#region Properties

		/// <summary>
		/// 返回包含的行数
		/// </summary>
		public override int Rows { get { return ItemIndexEnd - ItemIndexFrom; } }
		#endregion

		#region Methods
		/// <summary>
		/// 获取被选中的数据行
		/// </summary>
		public IList GetSelectedItems()
		{
			EnsureChildControls();
			PCheck.IsTrue(Grid.MultiSelectionEnabled,
				"必须启动MultiSelectionEnabled，才能调用GetSelectedItems()方法");

			#region Locate multi-selection column
			int multipleColumnIndex = 0;
			if (this.Controls.Count > 0)
			{
				HtmlTableRow row = (HtmlTableRow)this.Controls[0];
				// The search starts at cell 1 and uses the first MultiSelectionCell found; if none
				// is found, cell 0 is used.
				for (int i = 1; i < row.Cells.Count; i++)
				{
					if (row.Cells[i] is MultiSelectionCell)
					{
						multipleColumnIndex = i;
						break;
					}
				}
			}
			#endregion

			ArrayList retVal = new ArrayList();
			for (int i = 0; i < Controls.Count; i++)
			{
				HtmlTableRow r = (HtmlTableRow)Controls[i];
				// MultiSelection
				MultiSelectionCell cell = (MultiSelectionCell)(r.Cells[multipleColumnIndex]);
				PCheck.IsNotNull(cell);

				if (cell.Selected)
				{
					// Row i maps to Data[i + ItemIndexFrom] because only the current page's rows
					// are children. Each editor cell writes its UI value into the item before the
					// item is returned.
					object dataItem = this.Data[i + ItemIndexFrom];
					foreach (object ctrl in Controls[i].Controls)
					{
						DFEditGridDataCell editControl = ctrl as DFEditGridDataCell;
						if (editControl != null)
							editControl.GetFromUI(dataItem);
					}
					retVal.Add(dataItem);
				}
			}
			return retVal;
		}

		public override void ApplyToUI()
		{
			// Merging runs after the base class has applied values to the UI, because CanMerge
			// compares the labels' current values.
			base.ApplyToUI();
			if (((DFEditGrid)Grid).EnableRowsGroup)
				MergeCells();
		}
		#endregion
	}
	#endregion
}
