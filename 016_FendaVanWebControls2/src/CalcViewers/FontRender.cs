using Forks.EnterpriseServices.Calc;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using Forks.Drawing;

namespace FendaVan.WebControls2.CalcViewers
{
	/// <summary>
	/// Applies a font format as CSS on the non-empty cells in its block.
	/// </summary>
	sealed class FontRender:FormatRender
	{
		private readonly FontFormat mFormat;

		public FontRender(Sheet sh, CellMap cellMap, FontFormat format)
			: base(sh, cellMap)
		{
			this.mFormat = format;
		}

		#region ICalcFormatRender Members

		public override void Render()
		{
			foreach (Point idx in mFormat.Block.GetPoints())
			{
				Cell cell = mSheet[idx];
				if (cell.Merged)
					continue;
				HtmlTableCell td = GetCell(idx);
				// Cells holding no text, including those showing only &nbsp; or a text box, get no
				// font style.
				if (td.InnerText.Length == 0)
				{
					continue;
				}
				FontUtil.BuildCss(mFormat.Font, td.Style);
			}
		}

		#endregion
	}
}
