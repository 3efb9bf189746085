/*
 * Holds an item's widget, alignment and wrap mode. Widget and alignment are fixed at construction,
 * while wrap mode can be changed afterwards.
 */
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	abstract class InfoItemBase {
		private readonly Widget mWidget;
		private TextAlignMode mAlign;
		private WrapMode mWrap;

		protected InfoItemBase(TextAlignMode align, Widget widget, WrapMode wrap) {
			mAlign = align;
			mWidget = widget;
			mWrap = wrap;
		}

		public Widget Widget {
			get { return mWidget; }
		}

		public TextAlignMode Align {
			get { return mAlign; }
		}

		public WrapMode Wrap {
			get { return mWrap; }
			set { mWrap = value; }
		}
	}
}
