/*
 * Draws the border lines of one block of a spreadsheet onto the HTML table cells that were already
 * built for that sheet. The renderer takes the sheet, the cell map and a BorderLine format, and
 * accepts only BorderLines.Cross. Render walks every point of the block, skips merged cells, and
 * writes CSS border properties on each cell. The CSS border value is worked out once from the line
 * style and then reused.
 */
using System;
using Forks.EnterpriseServices.Calc;
using System.Web.UI.HtmlControls;
using Forks.Drawing;
using System.Web.UI;

namespace FendaVan.WebControls2.CalcViewers
{
	/// <summary>
	/// Right and bottom lines are drawn only on the block's outer edge. Inner edges come from the
	/// left and top lines of the neighbouring cell, so no edge gets two lines.
	/// </summary>
	sealed class BorderLineRender: FormatRender
	{
		private readonly Forks.EnterpriseServices.Calc.BorderLine mFormat;
		private string mStyleString;

		public BorderLineRender(Sheet sh, CellMap cellMap, BorderLine format)
			: base(sh, cellMap)
		{
			this.mFormat = format;
			// Any Lines value other than Cross throws ApplicationException, so Render can rely on
			// Cross.
			if (format.Lines != BorderLines.Cross)
			{
				throw new ApplicationException("Only BorderLines.Cross can be supported");
			}
		}
		#region ICalcFormatRender Members

		public override void Render()
		{
			foreach (Point idx in mFormat.Block.GetPoints())
			{
				Cell cell = mSheet[idx];
				// Merged cells have no table cell of their own, so they are skipped before GetCell
				// is called.
				if (cell.Merged)
					continue;
				HtmlTableCell td = GetCell(idx);
				td.Style["padding"] = "2px";
				if ((mFormat.Lines & BorderLines.Left) != 0) td.Style["border-left"] = StyleString;
				if ((mFormat.Lines & BorderLines.Top) != 0) td.Style["border-top"] = StyleString;
				// A cell gets a right line only when its column plus its column span equals
				// Block.Right. With Block.Right 5, a cell at X=3 with ColSpan 2 qualifies (3+2=5),
				// but one with ColSpan 1 does not. The bottom line follows the same rule with
				// rows.
				if ((mFormat.Lines & BorderLines.Right) != 0 && idx.X + cell.ColSpan == mFormat.Block.Right) td.Style["border-right"] = StyleString;
				if ((mFormat.Lines & BorderLines.Bottom) != 0 && idx.Y + cell.RowSpan == mFormat.Block.Bottom) td.Style["border-bottom"] = StyleString;
			}
		}

		#endregion

		/// <summary>
		/// Builds the CSS border value on first use and keeps it in mStyleString, so every cell in
		/// the block shares one string.
		/// </summary>
		private string StyleString
		{
			get
			{
				if (mStyleString == null)
					mStyleString = doGetStyleString();
				return mStyleString;
			}
		}

		private string doGetStyleString()
		{
			switch (mFormat.Style)
			{
				case LineStyle.None:
					return "none ";
				case LineStyle.Solid:
					return "1px solid";
				case LineStyle.Dash:
					return "1px dashed";
				case LineStyle.Double:
					return "3px double";
				case LineStyle.Dot:
					return "1px dotted";
				default:
					// For any other style, PCheck.UnknownEnumValue is called first; if it returns,
					// an empty border value is used.
					Forks.Utils.PCheck.UnknownEnumValue(mFormat.Style);
					return string.Empty;
			}
		}
	}
}
