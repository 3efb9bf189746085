/*
 * One prompt/text cell of a DFInfoBand. It builds an auto-aligned text widget and records how many
 * grid columns the cell spans.
 */
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	sealed class InfoItem : InfoItemBase {
		private readonly int mColSpan;

		public InfoItem(string prompt, string text, int expectedWidth, int colSpan, Font font)
			: this(prompt, text, expectedWidth, colSpan, font, WrapMode.No) {

		}
		
		public InfoItem(string prompt, string text, int expectedWidth, int colSpan, Font font,WrapMode wrap)
			: base(TextAlignMode.Auto, TextWidget.Create(prompt, text, expectedWidth, font), wrap) {

			this.mColSpan = colSpan;
		}

		public int ColSpan {
			get { return mColSpan; }
		}
	}
}
