/*
 * Builds the grid's multi-row header, one table row per title level, merging cells as the summary
 * example shows. The number of rows is the largest MaxSubTitles among InterColumns. For each row
 * the builder walks the columns left to right and keeps the last Header it emitted, so an equal
 * title in the next column widens that cell instead of adding a new one. Columns that render their
 * own header get one cell spanning all rows. A browse column's bottom title becomes a sort link.
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	/// <summary>
	/// 标题行，每行一个带有组合功能的标题
	/// </summary>
	/// <example>
	///		由表达式组合的标题：
	///			<PRE>
	///			|标题1|标题2|
	///			|子标题1|子标题2|子标题3|
	///			</PRE>
	///		等价的HTML为：
	///			<PRE>
	///			&lt;tr&gt;
	///				&lt;th rowspan="2"&gt;标题1&lt;/th&gt;
	///				&lt;th colspan=3&gt;标题2&lt;/th&gt;
	///			&lt;/tr&gt;
	///			&lt;tr&gt;
	///				&lt;th&gt;子标题1&lt;/th&gt;
	///				&lt;th&gt;子标题2&lt;/th&gt;
	///				&lt;th&gt;子标题3&lt;/th&gt;
	///			&lt;/tr&gt;
	///			</PRE>
	///	</example>
	internal sealed class HeaderBand : DFGridBand, INamingContainer
	{
		/// <summary>
		/// Holds one title cell's text, column index and spans; the cell is created lazily, and
		/// later span changes are pushed into the cell once it exists.
		/// </summary>
		private sealed class Header
		{
			public readonly string Text;
			public readonly int Index;
			public readonly string HeadColor;
			public bool Sortable;
			public bool? SortingDesc;
			private HtmlTableCell mCell;
			public Header(string text,string headColor,int index)
			:this(text,index,null)
			{
				this.HeadColor = headColor;
			}
			private int mColSpan = 1;
			private int mRowSpan = 1;
			public Header(string text,int index,HtmlTableCell cell)
			{
				Text = text;
                Index = index;
                mCell = cell;
            }
			public int ColSpan
			{
				get { return mColSpan;}
				set
				{
					mColSpan = value;
					// This update is needed because the cell is added to the row before ColSpan
					// grows for the columns merged into it.
					if (mCell != null) Util.SetColSpan(mCell,value);
				}
			}
			public int RowSpan
			{
				get { return mRowSpan;}
				set
				{
					mRowSpan = value;
					if (mCell != null) Util.SetRowSpan(mCell,value);
				}
			}
			/// <summary>
			/// Sentinel placed at the start of each row and after any gap, so the next title is
			/// compared against it rather than against a header across the gap; it is never added
			/// to a row.
			/// </summary>
			public static Header NewFakeHeader() { return new Header("$$FAKE$$",null, 0);}
			public HtmlTableCell Cell
			{
				get {
					if (mCell == null) mCell = CreateCell();
					return mCell;
				}
			}
			private HtmlTableCell CreateCell()
			{
				HtmlTableCell cell = new HtmlTableCell("th");
				if (!string.IsNullOrEmpty(HeadColor))
					cell.Style.Add("color", HeadColor);
				if (!Sortable) // 不可排序
					cell.InnerText = Text;
				else // 是主排序字段
				{
					// The Sort command carries the column Index as its argument.
					LinkButton link = new LinkButton { Text = Text, CommandName = "Sort", CommandArgument = Index.ToString() };
					// hard code: color changed with head
					if (!string.IsNullOrEmpty(HeadColor))
						link.Style.Add("color", HeadColor);
					// A null SortingDesc means the column is not the current sort; true appends
					// '↓' and false appends '↑'.
					if (SortingDesc != null) // 当前排序
						link.Text += (SortingDesc.Value ? "↓" : "↑");
					cell.Controls.Add(link);
				}

				Util.SetRowSpan(cell,RowSpan);
				Util.SetColSpan(cell, ColSpan);
				return cell;
			}
		}

		protected override void CreateChildControls()
		{
			for (int r = 0; r < Rows; r++)
			{
				// Each row starts from the sentinel, so a title never merges with the last cell of
				// the previous row.
				Header lastHeader = Header.NewFakeHeader();
				HtmlTableRow tr = new HtmlTableRow();
				foreach (DFGridColumn c in InterColumns)
				{
					if (r==0 && c.IsHeaderOwnerRender)
					{
						HtmlTableCell cell = c.RenderHeader();
						Util.SetRowSpan(cell,Rows);
						tr.Cells.Add(cell);
						lastHeader = Header.NewFakeHeader();
					}
					else
					{
						string text = c.GetSubTitle(r);
						// A column with no title on this row ends any merge, so identical titles
						// on either side stay separate. Otherwise an equal title widens the
						// previous cell on any row but the last, so bottom-row titles each keep
						// their own cell.
						if (text == null) // c没有r行的标题
							lastHeader = Header.NewFakeHeader();
						else if (r < LastRow && text == lastHeader.Text)
                            lastHeader.ColSpan++;
						else
						{
							lastHeader = new Header(text,c.HeaderColor,c.Index);
							// Worked case: with MaxLevels 2, a column whose only title sits on row
							// 0 gets RowSpan 1+2-1 = 2 and fills both rows, like 标题1 in the
							// summary.
							if (r == c.MaxSubTitles - 1) // 用户设置该列的最后一个标题
								lastHeader.RowSpan = 1+MaxLevels-c.MaxSubTitles; // 剩下的行要并合
							DFBrowseGridColumn bc = c as DFBrowseGridColumn;
							if (bc != null)
							{
                                // Only the column's bottom title is a sort link; upper titles
                                // shared with neighbouring columns stay plain text.
                                lastHeader.Sortable = bc.Sortable && r+1 == c.MaxSubTitles;// 主排序列
								lastHeader.SortingDesc = bc.SortingDesc;
							}
							tr.Cells.Add(lastHeader.Cell);
						}
					}
				}
				// A row in which no column had a title for this level adds nothing.
				if (tr.Cells.Count > 0)
				{
					tr.Attributes["class"] = "head";
					Controls.Add(tr);
				}
			}
		}
		/// <summary>
		/// 标题最大层数
		/// </summary>
		private int MaxLevels
		{
			// Recomputed on every access by scanning all columns; with no columns it is 0 and no
			// header rows are built.
			get
			{
				int maxLevels = 0;
				foreach (DFGridColumn c in InterColumns)
                    if (maxLevels < c.MaxSubTitles)  maxLevels = c.MaxSubTitles;
                return maxLevels;
			}
		}

		public override int Rows
		{
			get { return MaxLevels;}
		}
		private int LastRow { get { return Rows-1; } }
	}
}
