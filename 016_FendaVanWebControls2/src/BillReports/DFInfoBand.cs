/*
 * Collects prompt/text items for one data object and lays them out as a grid of labelled cells.
 * Field names are looked up in the DFInfo metadata, which supplies the default prompt and formats
 * the object's value into display text. Each AddField overload fills in defaults and ends in
 * AddText, which wraps the strings in an InfoItem and appends it to mItems. The order of these
 * calls sets the order of the cells. At render time, doCreateControl places the items left to
 * right, mCols cells per row, and each item can span several columns.
 */
using System.Collections.Generic;
using Forks.Drawing;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Font = Forks.Drawing.Font;

namespace FendaVan.WebControls2.BillReports {
	///<summary>显示数据对象的带区，用来显示一个数据对象的各个字段</summary>
	public class DFInfoBand<T> : CacheableBand {
		///<summary>构造函数中指定的要显示的对象</summary>
		private readonly T mDFObject;
		/// <summary>
		/// Number of grid columns in each row of the rendered table.
		/// </summary>
		internal readonly int mCols;
		internal readonly DFInfo mDFInfo;

		///<summary>构造函数</summary>
		/// <param name="dfObject">要显示的信息</param>
		/// <param name="cols">在一行内显示几项</param>
		public DFInfoBand(T dfObject, int cols)
			: this(dfObject, cols, DFInfo.Get(typeof(T))) {
		}

		/// <summary>
		/// Items in the order they were added; doCreateControl lays them out in exactly this order.
		/// The parser fills it through AddItem.
		/// </summary>
		internal readonly IList<InfoItem> mItems = new List<InfoItem>();
		/// <summary>
		/// The metadata is passed in so the non-generic subclass can supply metadata for the
		/// object's runtime type instead of typeof(T).
		/// </summary>
		internal DFInfoBand(T dfObject, int cols, DFInfo dfInfo) {
			PCheck.IsNotNullA(dfObject, "dfObject");

			mDFObject = dfObject;
			mCols = cols;
			mDFInfo = dfInfo;
		}

		///<summary>要显示的对象</summary>
		public T DFObject {
			get { return mDFObject; }
		}

		///<summary>增加一个字段</summary>
		/// <param name="field">数据对象的字段名</param>
		public void AddField(string field) {
			// Every overload that leaves out the width passes -1 down to TextWidget.Create.
			AddField(field, -1);
		}

		///<summary>增加一个字段</summary>
		///<param name="field">数据对象的字段名</param>
		///<param name="expectedWidth">预期显示的宽度，</param>
		public void AddField(string field, int expectedWidth) {
			// The prompt comes from the field's metadata, so an unknown field name fails at this
			// lookup before anything is added.
			AddField(field, mDFInfo.Fields[field].Prompt, expectedWidth);
		}

		public void AddField(string field, int expectedWidth, int colSpan) {
			AddField(field, mDFInfo.Fields[field].Prompt, expectedWidth, colSpan, Font.Empty);
		}

		public void AddField(string field, int expectedWidth, int colSpan, Font font) {
			AddField(field, mDFInfo.Fields[field].Prompt, expectedWidth, colSpan, font);
		}

		public void AddField(string field, int expectedWidth, int colSpan, Font font, WrapMode wrapMode) {

			// A null format means the field's own display string is used rather than
			// string.Format.
			AddField(field, mDFInfo.Fields[field].Prompt, expectedWidth, colSpan, font, null, wrapMode);
		}

		public void AddField(string field, string prompt) {
			AddField(field, prompt, -1);
		}

		public void AddField(string field, string prompt, int expectedWidth) {
			AddField(field, prompt, expectedWidth, 1);
		}

		public void AddField(string field, string prompt, int expectedWidth, int colSpan) {
			AddField(field, prompt, expectedWidth, colSpan, Font.Empty);
		}

		public void AddField(string field, string prompt, int expectedWidth, int colSpan, Font font) {
			AddField(field, prompt, expectedWidth, colSpan, font, null);
		}

		private void AddField(string field, string prompt, int expectedWidth, int colSpan, Forks.Drawing.Font font, string fmt) {
			AddField(field, prompt, expectedWidth, colSpan, font, fmt, WrapMode.No);

		}

		/// <summary>
		/// When fmt is given, the raw value goes through string.Format, so "{0:N2}" turns 3.5 into
		/// "3.50". Otherwise the metadata's display string is used. A null prompt falls back to the
		/// metadata prompt.
		/// </summary>
		private void AddField(string field, string prompt, int expectedWidth, int colSpan, Forks.Drawing.Font font, string fmt, WrapMode wrapmode) {
			var info = mDFInfo.Fields[field];
			string text = fmt != null ? string.Format(fmt, info.GetValue(DFObject)) : info.ToDisplayString(DFObject);
			AddText(prompt ?? info.Prompt, text, expectedWidth, colSpan, font, wrapmode);
		}

		///<summary>增加一项文本信息</summary>
		/// <param name="prompt">提示</param>
		/// <param name="text">文本</param>
		public void AddText(string prompt, string text) {
			AddText(prompt, text, -1);
		}

		public void AddText(string prompt, string text, int expectedWidth) {
			AddText(prompt, text, expectedWidth, 1);
		}


		public void AddText(string prompt, string text, int expectedWidth, Font font) {
			AddText(prompt, text, expectedWidth, 1, font);
		}

		public void AddText(string prompt, string text, int expectedWidth, int colSpan) {
			AddText(prompt, text, expectedWidth, colSpan, Font.Empty);
		}

		public void AddText(string prompt, string text, int expectedWidth, int colSpan, Font font) {
			AddText(prompt, text, expectedWidth, colSpan, font, WrapMode.No);
		}

		public void AddText(string prompt, string text, int expectedWidth, int colSpan, Font font, WrapMode wrapMode) {
			AddItem(new InfoItem(prompt, text, expectedWidth, colSpan, font, wrapMode));
		}

		/// <summary>
		/// Internal so DFInfoBandParser can add prebuilt items directly.
		/// </summary>
		internal void AddItem(InfoItem item) {
			mItems.Add(item);
		}

		/// <summary>
		/// The band first merges with its parent, then each item widget merges with this band.
		/// </summary>
		internal override void MergeStyles(Widget parent) {
			base.MergeStyles(parent);
			foreach (var item in mItems)
				item.Widget.MergeStyles(this);
		}

		internal override System.Web.UI.Control doCreateControl(BillReport report) {
			// Total cell count is the sum of the span values, not the number of items.
			var cnt = 0;
			foreach (var item in mItems) {
				var info = item;
				cnt += info.ColSpan;
			}
			// The row count is rounded up: 7 cells with mCols 3 gives (7 + 2) / 3 = 3 rows.
			var table = new TableLayoutPanel(mCols, (cnt + mCols - 1) / mCols,
				TableLayoutFlags.Expand | TableLayoutFlags.EqualWidth);
			var col = 0;
			var row = 0;
			foreach (var item in mItems) {
				var info = item;
				var opt = new TableLayoutOption(ToHtmlAlign(info.Align), System.Web.UI.WebControls.VerticalAlign.Top);
				opt.Wrap = info.Wrap == WrapMode.Wrap;
				// The arguments are evaluated left to right, so the item spans from the old col up
				// to the new col. With col 1 and ColSpan 2, it covers columns 1 to 3.
				table.Add(col, col += info.ColSpan, row, row + 1, info.Widget.CreateControls(report), opt);
				// The layout moves to a new row only when col lands exactly on mCols.
				if (col != mCols)
					continue;
				col = 0;
				row++;
			}
			return table;
		}
	}

	///<summary>显示数据对象</summary>
	sealed class DFInfoBand : DFInfoBand<object> {
		/// <summary>
		/// Metadata is taken from the object's runtime type, so field lookups work even though T is
		/// object.
		/// </summary>
		public DFInfoBand(object dfObject, int cols)
			: base(dfObject, cols, DFInfo.Get(dfObject.GetType())) {
		}
	}
}
