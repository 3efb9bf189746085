/*
 * A band that renders each item as an absolutely positioned element inside one PlaceHolder.
 * MergeStyles merges the band's own font with its parent first, then pushes the merged font down
 * to every item.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.BillReports {
	internal sealed class AbsoluteBand : Band {
		private readonly List<AbsoluteBandItem> mItems = new List<AbsoluteBandItem>();

		public AbsoluteBand()
		{
		}

		public List<AbsoluteBandItem> Items {
			get { return mItems; }
		}

		internal override Control CreateControls(BillReport report) {
			PlaceHolder ph = new PlaceHolder();
			foreach(AbsoluteBandItem ctrl in Items)
				ph.Controls.Add(ctrl.CreateControl());

			return ph;
		}
		
		internal override void MergeStyles(Widget parent) {
			base.MergeStyles(parent);
			foreach(AbsoluteBandItem w in Items)
				w.MergeStyles(this);
		}
	}

}
