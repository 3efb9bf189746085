/*
 * Applies a sheet Align format to the HTML cells in its block, setting horizontal and vertical
 * alignment on each cell that is not merged. Each axis reads its own bits of the style through a
 * mask. A value outside the listed cases leaves that attribute unchanged.
 */
using Forks.Drawing;
using Forks.EnterpriseServices.Calc;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.CalcViewers
{
	internal sealed class AlignRender:FormatRender
	{
		private readonly Align mFormat;

		public AlignRender(Sheet sh, CellMap cellMap, Align format) : base(sh,cellMap)
		{
			this.mFormat = format;
		}

        public override void Render()
		{
            Rect blocks = mFormat.Block;
            foreach (Point p in blocks.GetPoints())
			{
                Cell cell = mSheet[p];
				if (cell.Merged)
				{
					continue;
				}

				HtmlTableCell impl = GetCell(p);
				SetHAlign(impl);
				SetVAlign(impl);
			}
		}

		private void SetHAlign(HtmlTableCell cell)
		{
			switch (mFormat.Styles & AlignStyles.HorAlignMask)
			{
				case AlignStyles.Left:
					cell.Align = "left";
					break;
				case AlignStyles.Center:
					cell.Align = "center";
					break;
				case AlignStyles.Right:
					cell.Align = "right";
					break;
			}
		}

		private void SetVAlign(HtmlTableCell cell)
		{
            // VerCenter maps to the HTML value middle.
            switch (mFormat.Styles & AlignStyles.VerAlignMask)
			{
				case AlignStyles.Top:
					cell.VAlign = "top";
					break;
				case AlignStyles.VerCenter:
					cell.VAlign = "middle";
					break;
				case AlignStyles.Bottom:
					cell.VAlign = "bottom";
					break;
			}
		}
	}

}
