/*
 * A text widget with a fixed position and an optional size, rendered as an absolutely positioned
 * div with z-index 100, its font's CSS and word wrapping.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Forks.Utils;
using Forks.Drawing;

namespace FendaVan.WebControls2.BillReports {
	internal sealed class AbsoluteBandItem : TextWidget {
		private readonly Unit mLeft;
		private readonly Unit mTop;
		private readonly Unit mWidth;
		private readonly Unit mHeight;

		public AbsoluteBandItem(string text, Font font, Unit left, Unit top, Unit width, Unit height)
			: base(text, font)
		{
			mLeft=left;
			mTop=top;
            mHeight = height;
            mWidth = width;
		}

		public Unit Left {
			get { return mLeft; }
		}

		public Unit Top {
			get { return mTop; }
		}

        public Unit Width
        {
            get { return mWidth; }
        }

        public Unit Height
        {
            get { return mHeight; }
        }

		public Control CreateControl() {
			//用div有时不能正确地显示标签和值(多行显示)，改成用绝对定位的PlaceHolder
			HtmlGenericControl div = new HtmlGenericControl("div");

			// Assigning Style.Value replaces the whole style, so it must come before the
			// individual entries set below.
			div.Style.Value = FontUtil.BuildCss(this.Font);
			div.Style[HtmlTextWriterStyle.Left] = this.Left.ToString();
            div.Style[HtmlTextWriterStyle.Top] = this.Top.ToString();
            div.Style[HtmlTextWriterStyle.ZIndex] = "100";
			div.Style[HtmlTextWriterStyle.Position] = "absolute";
            div.Style["word-wrap"] = "break-word";
            // InnerText HTML-encodes the text.
            div.InnerText = Text;

            // An empty Width or Height leaves that dimension to the content.
            if (!this.Width.IsEmpty)
                div.Style[HtmlTextWriterStyle.Width] = this.Width.ToString();

            if (!this.Height.IsEmpty)
                div.Style[HtmlTextWriterStyle.Height] = this.Height.ToString();

            return div;
		}
	}

}
