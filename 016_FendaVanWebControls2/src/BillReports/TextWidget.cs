/*
 * A widget with fixed text and a font, rendered as a literal; the static factories build
 * "prompt：text" labels with optional justification.
 */
using System;
using System.Web.UI;
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	internal class TextWidget : Widget {
		private readonly string mText;
		
		public string Text {
			get { return mText; }
		}
		
		public TextWidget(string text, Font font) {
			mText = text;
            Font = font;
		}

        internal override Control CreateControls(BillReport report)
        {
            // With an empty font the text is emitted as-is; otherwise it is wrapped in a span
            // carrying the font CSS, with CRLF turned into br.
            if (Font == Font.Empty)
                return new LiteralControl(mText);
            else
                return new LiteralControl("<span style='"+FontUtil.BuildCss(Font)+"'>" + mText.Replace("\r\n", "<br>") + "</span>");
		}

		/// <summary>
		/// Produces the justified prompt followed by the full-width colon; Create adds the text
		/// after it.
		/// </summary>
		public static TextWidget CreateLabel(string prompt, int expectedWidth, Font font) {
			return new TextWidget(Justify(prompt, expectedWidth)+COMMA, font);
		}
		
		public static TextWidget Create(string prompt, string text, int expectedWidth, Font font) {
			return new TextWidget(Justify(prompt, expectedWidth)+COMMA+text, font);
		}
	}
}
