/*
 * Base of report elements: it holds a Font defaulting to Font.Empty, merges it with a parent's
 * font, and justifies text to a width, where -1 means no justification.
 */
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	public abstract class Widget {
		protected const string COMMA="：";
		
		private Font mFont = Font.Empty;
		
		public Font Font {
			get { return mFont; }
			set { mFont=value; }
		}
		
		internal abstract System.Web.UI.Control CreateControls(BillReport report);
		internal virtual void MergeStyles(Widget parent) {
			Font = Forks.Drawing.Font.Merge(parent.Font, Font);
		}
		
		protected Widget() { }
		
		protected static string Justify(string text, int expectedWidth) {
			if(expectedWidth != -1)
				return Forks.Utils.StringUtil.JustifyAlign(text, expectedWidth);
			else return text;
		}
	}
}
