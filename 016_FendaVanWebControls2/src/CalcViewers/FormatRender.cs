/*
 * Base of the renderers that turn one sheet format into HTML table attributes. Create picks the
 * renderer subclass from the format's type and casts the format to match. Subclasses read the
 * sheet and reach HTML cells through the shared CellMap.
 */
using Forks.Drawing;
using Forks.EnterpriseServices.Calc;
using Forks.Utils;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.CalcViewers
{
	internal abstract class FormatRender
	{
        protected readonly Sheet mSheet;
		private readonly CellMap mCellMap;

		public abstract void Render();

        protected FormatRender(Sheet sheet, CellMap cellMap)
		{
			mSheet = sheet;
			mCellMap = cellMap;
		}

		protected HtmlTableCell GetCell(Point addr)
		{
			return mCellMap[addr];
		}

		protected HtmlTable Table
		{
			get
			{
				return mCellMap.Table;
			}
		}

        public static FormatRender Create(Sheet sh, CellMap cellMap, Format f)
		{
			switch (f.Type)
			{
				case FormatType.BorderLine:
					return new BorderLineRender(sh, cellMap, (BorderLine)f);
				case FormatType.Align:
					return new AlignRender(sh, cellMap, (Align)f);
				case FormatType.FontFormat:
					return new FontRender(sh, cellMap, (FontFormat)f);
				case FormatType.ColWidth:
					return new ColWidthRender(sh,cellMap, (ColWidth) f);
				case FormatType.RowHeight:
					return new RowHeightRender(sh, cellMap, (RowHeight) f);
				default:
					// An unrecognized type goes to PCheck.UnknownEnumValue, and null is returned
					// if that call returns.
					PCheck.UnknownEnumValue(f.Type);
					return null;
			}
		}
	}

}
