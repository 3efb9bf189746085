/*
 * Places controls on a fixed grid of columns and rows and renders them as an HTML table. Add
 * records each control with its column and row span in a RecordMap, which also adds the control to
 * the child collection and marks the cells its span covers as occupied. The map is created on
 * first access with sizes from ReComputeDimension, which subclasses may override, and
 * ResetRecordMap discards it so that the next access starts empty. Render walks the map row by
 * row: one td per anchor cell with span and option styles, a blank td for each empty cell, nothing
 * for covered ones.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{
	/// <summary>
	/// HTML表格控件。
	/// </summary>
	public class TableLayoutPanel : LayoutPanel
	{
		#region private fields

		private readonly int mSpacing;
		private readonly TableLayoutFlags mFlags;
		private readonly int mRows;
		private readonly int mCols;

		#endregion

		/// <summary>
		/// 实时计算布局数组
		/// </summary>
		private RecordMap mMap;

		#region CustomProperties

		/// <summary>
		/// 样式类名称
		/// </summary>
        public string CssClass { get; set; } 
		/// <summary>
		/// Label列宽度
		/// </summary>
        public Unit LabelCellWidth { get; set; }
		/// <summary>
		/// Input列宽度
		/// </summary>
        public Unit InputCellWidth { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// 构造指定列数与行数的TableLayoutPanel
		/// </summary>
		/// <param name="cols">列数</param>
		/// <param name="rows">行数</param>
		public TableLayoutPanel(int cols, int rows)
			: this(cols, rows, false) { }

		/// <summary>
		/// 构造指定列数与行数的TableLayoutPanel，并指定是否填充整张网页的宽度
		/// </summary>
		/// <param name="cols">列数</param>
		/// <param name="rows">行数</param>
		/// <param name="expand">是否填充整张网页的宽度</param>
		public TableLayoutPanel(int cols, int rows, bool expand)
			: this(cols, rows, expand, 4) { }

		/// <summary>
		/// 构造指定列数与行数的TableLayoutPanel，并指定是否填充整张网页的宽度和网格线之间的间距
		/// </summary>
		/// <param name="cols">列数</param>
		/// <param name="rows">行数</param>
		/// <param name="expand">是否展开</param>
		/// <param name="spacing">间距</param>
		public TableLayoutPanel(int cols, int rows, bool expand, int spacing)
			: this(cols, rows, (expand ? TableLayoutFlags.Expand : TableLayoutFlags.Default), spacing) { }

		/// <summary>
		/// 构造指定列数与行数的TableLayoutPanel，并指定其布局标记
		/// </summary>
		/// <param name="cols">列数</param>
		/// <param name="rows">行数</param>
		/// <param name="flags">布局标记</param>
		public TableLayoutPanel(int cols, int rows, TableLayoutFlags flags)
			: this(cols, rows, flags, 4) { }

  
        /// <summary>
        /// Takes effect only when neither LabelCellWidth nor InputCellWidth is set: Render then
        /// writes one col per column with the classes tablelayoutcol1, tablelayoutcol2 and so on.
        /// </summary>
        public bool LableInputStyle = false;

		/// <summary>
		/// 构造指定列数与行数的TableLayoutPanel，并指定其布局标记以及间距
		/// </summary>
		/// <param name="cols">列数</param>
		/// <param name="rows">行数</param>
		/// <param name="flags">布局标记</param>
		/// <param name="spacing">间距</param>
		public TableLayoutPanel(int cols, int rows, TableLayoutFlags flags, int spacing)
		{
			mSpacing = spacing;
			mFlags = flags;
			mRows = rows;
			mCols = cols;
		}

		#endregion

		#region 布局


		#region RecordMap

		internal RecordMap Map
		{
			get
			{
				// Dimensions are read only here, so a change in what ReComputeDimension returns
				// takes effect only after ResetRecordMap, which also drops every placed record.
				if (mMap == null)
				{
					int cols;
					int rows;
					ReComputeDimension(out rows, out cols);
					mMap = new RecordMap(this, rows, cols);
				}
				return mMap;
			}

		}

		/// <summary>
		/// One grid cell: the control anchored there, with its spans and layout option. ColSpan
		/// tells the states apart: 0, the default struct value, is an empty cell; -1 (Ocupied) is a
		/// cell covered by another record's span; a positive value marks an anchor.
		/// </summary>
		internal struct Record
		{
			public readonly Control Con;
			public readonly int ColSpan;
			public readonly int RowSpan;
			public readonly TableLayoutOption Option;

			public Record(Control control, int colSpan, int rowSpan, TableLayoutOption option)
			{
				this.Con = control;
				this.ColSpan = colSpan;
				this.RowSpan = rowSpan;
				this.Option = option;
			}

			public static readonly Record Ocupied;

			static Record()
			{
				Ocupied = new Record(null, -1, -1, TableLayoutOption.Default);
			}

			public bool IsEmpty
			{
				get { return ColSpan == 0; }
			}

			public bool IsOcupied
			{
				get { return ColSpan == -1; }
			}


		}
		internal sealed class RecordMap
		{
			private readonly Control mOwner;

			private Record[][] mMap;

			private readonly int mCols;
			private readonly int mRows;

			#region 构造

			/// <summary>
			/// Each added control goes into the owner's Controls, which must be an
			/// InterControlCollection or the cast in Add throws.
			/// </summary>
			public RecordMap(Control owner, int rows, int cols)
			{
				mOwner = owner;
				mCols = cols;
				mRows = rows;
				InitMap();
			}

			private void InitMap()
			{
				// Column-major: the outer array is indexed by column x and the inner one by row y,
				// so x must be below Cols and y below Rows or indexing throws.
				mMap = new Record[mCols][];
				for (int i = 0; i < mMap.Length; i++) mMap[i] = new Record[mRows];
			}

			#endregion

			public Record this[int x, int y]
			{
				get { return mMap[x][y]; }
			}

			/// <summary>
			/// 添加一个Control
			/// </summary>
			/// <param name="x">X轴偏移</param>
			/// <param name="y">Y轴偏移</param>
			/// <param name="record">记录</param>
			public void Add(int x, int y, Record record)
			{
				//检查是否占据
                Forks.Utils.PCheck.Assert(mMap[x][y].IsEmpty, "位置({0}, {1}, {2}, {3})已经被占据", x, x + record.ColSpan, y, y + record.RowSpan);
				//添加记录
				mMap[x][y] = record;
				//添加到控件树中
				((InterControlCollection)mOwner.Controls).doAdd(record.Con);
				//设置标记
				for (int rx = x + 1; rx < x + record.ColSpan; rx++)
					for (int ry = y; ry < y + record.RowSpan; ry++)
						mMap[rx][ry] = Record.Ocupied;
				// Only the anchor cell is checked above. The first loop covers the span's extra
				// columns on every spanned row, and this one covers the anchor column below the
				// anchor. For a 2×2 record at (1, 0), the first loop marks (2, 0) and (2, 1), and
				// this one marks (1, 1). Cells inside the span are overwritten with Ocupied
				// whatever they held.
				for (int ry = y + 1; ry < y + record.RowSpan; ry++)
					mMap[x][ry] = Record.Ocupied;
			}

			/// <summary>
			/// 获取列数
			/// </summary>
			public int Cols
			{
				get { return mCols; }
			}
			/// <summary>
			/// 获取行数
			/// </summary>
			public int Rows
			{
				get { return mRows; }
			}
		}


		#endregion

		/// <summary>
		/// The next Map access then builds an empty grid, so records must be added again; controls
		/// already in the child collection are not removed here.
		/// </summary>
		internal void ResetRecordMap()
		{
			mMap = null;
		}

		/// <summary>
		/// By default returns the sizes given to the constructor; it is called only when the map is
		/// built.
		/// </summary>
		protected virtual void ReComputeDimension(out int rows, out int cols)
		{
			cols = this.mCols;
			rows = this.mRows;
		}

		/// <summary>
		/// 添加一个位于指定列、行的Control
		/// </summary>
		/// <typeparam name="T">控件类型</typeparam>
		/// <param name="left">从哪一列开始</param>
		/// <param name="right">到第几列为止</param>
		/// <param name="top">从哪一行开始</param>
		/// <param name="bottom">到第几行为止</param>
		/// <param name="con">控件</param>
		/// <returns>参数con的值</returns>
		public T Add<T>(int left, int right, int top, int bottom, T con)
			where T : Control
		{
			return Add(left, right, top, bottom, con, TableLayoutOption.Default);
		}

		/// <summary>
		/// 添加一个位于指定列、行的Control，并指定布局属性
		/// </summary>
		/// <typeparam name="T">控件类型</typeparam>
		/// <param name="left">从哪一列开始</param>
		/// <param name="right">到第几列为止</param>
		/// <param name="top">从哪一行开始</param>
		/// <param name="bottom">到第几行为止</param>
		/// <param name="con">控件</param>
		/// <param name="option">布局属性</param>
		/// <returns>参数con的值</returns>
		public T Add<T>(int left, int right, int top, int bottom, T con, TableLayoutOption option)
				where T : Control
		{
            // right and bottom are exclusive: Add(0, 2, 1, 2, c) takes columns 0 and 1 of row 1,
            // giving ColSpan 2 and RowSpan 1.
            Forks.Utils.PCheck.Assert(right > left, "right({0})必须大于left({1})", right, left);
			Forks.Utils.PCheck.Assert(bottom > top, "bottom({0})必须大于top({1})", bottom, top);
			Map.Add(left, top, new Record(con, right - left, bottom - top, option));
			return con;
		}

        /// <summary>
        /// 创建第index项的控件
        /// </summary>
        public delegate Control CreateItemControl(int index);

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="items"></param>
        /// <param name="createItemControlFunc"></param>
        public void doLayout(int items, CreateItemControl createItemControlFunc)
        {
			// Fills the grid row by row, one cell per item, stopping when the items run out or the
			// grid is full; with 2 columns, 2 rows and 5 items, only indexes 0 to 3 are requested.
			int cols = Map.Cols;
			for (int row = 0, i = 0; row < Map.Rows; row++)
			{
				for (int col = 0; col < cols && i < items; col++, i++)
				{
					Control newCon = createItemControlFunc.Invoke(i); 
					// A null control leaves the cell free: col-- cancels the loop's col++ while i
					// still advances, so the next item takes this cell. With 2 columns and null
					// for item 1, items 0 and 2 fill row 0.
					if (newCon == null)
						col--; 
					else
						Add(col, col + 1, row, row + 1, newCon);
				}
			}
		}

		#endregion

		#region 输出HTML

		/// <summary>
		/// 执行呈现
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// Whatever the base class writes comes before the table; the attributes added next
			// belong to the table tag opened by RenderBeginTag below.
			base.Render(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if ((mFlags & TableLayoutFlags.Expand) != 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
			if ((mFlags & TableLayoutFlags.GridLine) != 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
				writer.AddAttribute("borderColor", "black");
				writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
			}

			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, mSpacing.ToString());

            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute("Class", CssClass);
			}

			writer.RenderBeginTag(HtmlTextWriterTag.Table);


			bool addWidth = (mFlags & TableLayoutFlags.EqualWidth) != 0;
			// Explicit widths alternate by column: even indexes take LabelCellWidth and odd ones
			// InputCellWidth, and an unset width gives a bare col.
			if (LabelCellWidth != Unit.Empty || InputCellWidth != Unit.Empty)
			{
				writer.RenderBeginTag("colgroup");
				for (int i = 0; i < Map.Cols; i++)
				{
					Unit width = (i % 2 == 0 ? LabelCellWidth : InputCellWidth);
					if (width != Unit.Empty)
					{
						writer.Write("<col style='width:" + width.ToString() + "' />");
					}
					else
					{
						writer.Write("<col />");
					}
				}
				writer.RenderEndTag();
			}
            else if (LableInputStyle)
            {
                writer.RenderBeginTag("colgroup");
				for (int i = 1; i <= Map.Cols; i++)
				{
                    writer.Write("<col class='tablelayoutcol" + i.ToString() + "' />");
				}
                writer.RenderEndTag();
            }

			for (int y = 0; y < Map.Rows; y++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int x = 0; x < Map.Cols; x++)
				{
					var record = Map[x, y];
					// The cell lies inside a span whose anchor td already carries colspan or
					// rowspan, so no td is written.
					if (record.IsOcupied)
					{

					}
					else if (record.IsEmpty)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Class, "TableLayout");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						writer.Write("&nbsp;");
						writer.RenderEndTag();
					}
					else
					{
						if (record.ColSpan > 1)
							writer.AddAttribute(HtmlTextWriterAttribute.Colspan, record.ColSpan.ToString());
						// Only first-row cells get a width. Math.Min(1, ColSpan) is 1 for any
						// anchor because Add asserts right > left, so with 3 columns each such
						// cell gets 100 / 3 * 1 = 33% in integer arithmetic.
						if (addWidth && y == 0)
							writer.AddAttribute(HtmlTextWriterAttribute.Width, (100 / Map.Cols * Math.Min(1, record.ColSpan)) + "%");
						if (record.RowSpan > 1)
							writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, record.RowSpan.ToString());
						if (!record.Option.Width.IsEmpty)
							writer.AddStyleAttribute(HtmlTextWriterStyle.Width, record.Option.Width.ToString());
						if (!record.Option.Height.IsEmpty)
							writer.AddStyleAttribute(HtmlTextWriterStyle.Height, record.Option.Height.ToString());
						// Left and NotSet write no text-align, Middle and NotSet no valign; other
						// values are written as their enum names, such as Center.
						if (record.Option.HAlign != HorizontalAlign.Left && record.Option.HAlign != HorizontalAlign.NotSet)
						{
							writer.AddStyleAttribute("text-align", record.Option.HAlign.ToString());
						}
						if (record.Option.VAlign != VerticalAlign.Middle && record.Option.VAlign != VerticalAlign.NotSet)
							writer.AddAttribute(HtmlTextWriterAttribute.Valign, record.Option.VAlign.ToString());

						// Non-wrapping cells get both nowrap and keep-all, so neither spaces nor
						// breaks between CJK characters wrap the text.
						if (!record.Option.Wrap)
						{
							writer.AddStyleAttribute(HtmlTextWriterStyle.WhiteSpace, "nowrap");
							writer.AddStyleAttribute("word-break", "keep-all");
						}
						writer.AddAttribute(HtmlTextWriterAttribute.Class, "TableLayout");
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						record.Con.RenderControl(writer);
						writer.RenderEndTag();
					}
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		#endregion


	}
}
