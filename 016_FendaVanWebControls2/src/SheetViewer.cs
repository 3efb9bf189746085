/*
 * Shows a Sheet kept in view state as an HTML table. The table has a zero-height first row and a
 * zero-width first column; column widths and row heights are set on these, which is why sheet
 * addresses sit one row and one column further in. Each cell that is not merged is written as text
 * or, when it takes input and the viewer is not ReadOnly, as a TextBox. CellMap records each cell,
 * and then every sheet format is applied through FormatRender. ReCalc copies typed text back into
 * the sheet, refreshes it and drops the controls so the next build shows new values.
 */
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.Calc;
using Forks.Drawing;
using System.Web.UI.WebControls;
using System.Web.UI;
using FendaVan.WebControls2.CalcViewers;


namespace FendaVan.WebControls2
{
	public sealed class SheetViewer : Control, INamingContainer
	{
		[Browsable(false)]
		public Sheet Sheet
		{
			get
			{
				// Stored in ViewState, so the sheet object travels with the page between requests.
				return (Sheet)ViewState["Sheet"];
			}
			set
			{
				ViewState["Sheet"] = value;
			}
		}

		/// <summary>
		/// Needs a Sheet. EnsureChildControls makes sure the text boxes and mCellMap exist before
		/// they are read. Input cells are read only when the viewer is not ReadOnly, because only
		/// then does CellRender create text boxes.
		/// </summary>
		public void ReCalc()
		{
			EnsureChildControls();
			if (!ReadOnly)
			{
				for (int c = 0; c < Sheet.Cols; c++)
				{
					for (int r = 0; r < Sheet.Rows; r++)
					{
						Point addr = new Point(c, r);
						Cell cell = Sheet[addr];
						if (cell.IsInput)
							cell.SetInput(((TextBox)mCellMap[addr].Controls[0]).Text);
					}

				}
			}
			Sheet.Refresh();
			// Calling DataBind clears the current controls, so the table is built again from the
			// refreshed sheet.
			DataBind();
		}

		public override void DataBind()
		{
			base.DataBind();
			// Resetting ChildControlsCreated makes the next EnsureChildControls rebuild the table.
			Controls.Clear();
			this.ChildControlsCreated = false;
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return (bool?)ViewState["ReadOnly"] ?? false;
			}
			set
			{
				ViewState["ReadOnly"] = value;
			}
		}

		protected override void CreateChildControls()
		{
			// Without a sheet, no table and no cell map are created.
			if (Sheet == null)
				return;

			HtmlTable tbl = new HtmlTable();
			mCellMap = new CellMap(tbl,Sheet.Cols,Sheet.Rows);
			// The table is rebuilt from the sheet on every request, so its own view state is not
			// kept.
			tbl.EnableViewState = false;
			Controls.Add(tbl);

			tbl.Border = 0;
			tbl.CellSpacing = 0;
			tbl.BorderColor = "black";
			tbl.Rows.Add(CreateFirstRow());

			for (int r = 0; r < Sheet.Rows; r++)
			{
				RowRender(tbl, r);
			}

			foreach (Format f in Sheet.Formats)
			{
				ApplyFormat(f);
			}
		}

		private HtmlTableRow CreateFirstRow()
		{
			HtmlTableRow tr = new HtmlTableRow ();
			tr.Height = "0";
			// One cell for each sheet column plus one for the leading spacer column.
			// ColWidthRender writes widths here.
			for (int i = 0; i <Sheet.Cols + 1; i++)
			{
				HtmlTableCell cell = new HtmlTableCell();
				cell.InnerHtml = "&nbsp;";
				tr.Cells.Add(cell);
			}
			return tr;
		}

		private void ApplyFormat(Format f)
		{
			FormatRender.Create(Sheet, mCellMap, f).Render();
		}

		private void RowRender(HtmlTable tbl, int row)
		{
			//Cols + 1 for col, Rows + 1 for row
			HtmlTableRow tr = new HtmlTableRow();
			tbl.Rows.Add(tr);
			HtmlTableCell td = new HtmlTableCell();
			td.InnerHtml = "&nbsp;";
			td.Width = "0";
			tr.Cells.Add(td);

			for (int c = 0; c < Sheet.Cols; c++)
			{
				CellRender(tr, c, row);
			}
		}

		private void CellRender(HtmlTableRow tr, int idx1, int idx2)
		{
			Cell c = Sheet[idx1, idx2];
			// A merged cell gets no td and no CellMap entry. The covering cell's spans fill its
			// place.
			if (c.Merged)
				return;

			HtmlTableCell cell = new HtmlTableCell();
			tr.Cells.Add(cell);
			mCellMap.Add(idx1, idx2, cell);

			if (c.IsInput && !ReadOnly)
			{
				TextBox tb = new TextBox();
				cell.Controls.Add(tb);
				tb.Width = System.Web.UI.WebControls.Unit.Pixel(60);
				tb.Text = c.Value.ToString();
			}
			else
			{
				string text = c.ToString();
				// An empty cell gets a non-breaking space instead of staying blank.
				if (text.Length == 0)
					cell.InnerHtml = "&nbsp;";
				else
					cell.InnerText = text;
			}

			// Spans are written only when they differ from 1.
			if(c.RowSpan != 1 || c.ColSpan != 1)
			{
				cell.RowSpan = (int)c.RowSpan;
				cell.ColSpan = (int)c.ColSpan;
			}
		}

		private CellMap mCellMap;
	}
}
