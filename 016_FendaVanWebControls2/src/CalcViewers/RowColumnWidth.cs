/*
 * Sets column widths and row heights on the table that the sheet viewer builds. A shared base
 * class holds the format and turns a unit into a CSS length. The two subclasses write that length
 * onto the table's border cells: widths go on the first row, and heights go on the first cell of
 * each row.
 */
using System;
using Forks.EnterpriseServices.Calc;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Forks.Utils;
using Forks.Drawing;

namespace FendaVan.WebControls2.CalcViewers
{
	abstract class RowHeightColWidthRender:FormatRender
	{
		protected readonly RowHeightColWidthBase mFormat;

		public RowHeightColWidthRender(Sheet sh, CellMap cellMap, RowHeightColWidthBase format)
			: base(sh, cellMap)
		{
			this.mFormat = format;
		}

		/// <summary>
		/// Only Pixel, Centimeter and Millimeter have a CSS suffix; any other unit type ends in
		/// ForksLibException after the PCheck call.
		/// </summary>
		private static string ToHtml(UnitType type)
		{
			switch (type)
			{
				case UnitType.Pixel:
					return "px";
				case UnitType.Centimeter:
					return "cm";
				case UnitType.Millimeter:
					return "mm";
				default:
					PCheck.UnknownEnumValue(type);
					throw new ForksLibException("Internal error: dc498a57-5e7a-4e96-9cda-aa207387a363");
			}
		}

		/// <summary>
		/// Pixel values are cut to an integer and others keep their fraction. For example, 12.7
		/// pixels becomes "12px" and 2.5 centimeters becomes "2.5cm".
		/// </summary>
		protected static string ToHtmlUnit(Unit unit)
		{
			if(unit.Type == UnitType.Pixel)
				return ((int)unit.Value) +ToHtml(unit.Type);
			else
				return unit.Value + ToHtml(unit.Type);}
	}
	
	sealed class ColWidthRender: RowHeightColWidthRender
	{
		public ColWidthRender(Sheet sh, CellMap cellMap, ColWidth format)
			: base(sh, cellMap, format)
		{
		}

		public override void Render()
		{
			Rect block = mFormat.Block;
			for(int i = block.Left; i <block.Left+block.Width;i++)
			{
				// Row 0 is the zero-height first row that holds one cell per column plus a leading
				// spacer cell, so sheet column i is at cell i+1.
				Table.Rows[0].Cells[i + 1].Style[HtmlTextWriterStyle.Width] = ToHtmlUnit(mFormat.Value);
			}
		}
	}

	sealed class RowHeightRender:RowHeightColWidthRender
	{
		public RowHeightRender(Sheet sh, CellMap cellMap, RowHeight format)
			: base(sh, cellMap, format)
		{
		}

		public override void Render()
		{
			Rect block = mFormat.Block;
			for (int i = block.Top; i < block.Top+block.Height; i++)
			{
				// Row 0 of the table is the first row, so sheet row i is table row i+1. Cell 0 is
				// the spacer cell each row starts with.
				Table.Rows[i + 1].Cells[0].Style[HtmlTextWriterStyle.Height] = ToHtmlUnit(mFormat.Value);
			}
		}
	}
}
