/*
 * Maps each sheet address (column, row) to the HTML table cell that renders it, and keeps the
 * table those cells belong to.
 */
using System.Web.UI.HtmlControls;
using Forks.Drawing;
using Forks.Utils;


namespace FendaVan.WebControls2.CalcViewers
{
	sealed class CellMap
	{
		private readonly HtmlTable mTable;
		/// <summary>
		/// Indexed [column, row]. Merged cells never get an entry.
		/// </summary>
		private HtmlTableCell[,] mMap;

		public CellMap(HtmlTable tbl, int cols, int rows)
		{
			mMap = new HtmlTableCell[cols, rows];
			mTable = tbl;
		}

		public void Add(int x, int y, HtmlTableCell cell)
		{
			// Each address is filled at most once.
			PCheck.IsNull(mMap[x, y]);
			mMap[x, y] = cell;
		}

		public HtmlTableCell this[Point addr]
		{
			get
			{
				// Looking up an address with no entry, such as a merged cell, is checked by
				// PCheck.
				PCheck.IsNotNull(mMap[addr.X, addr.Y]);
				return mMap[addr.X, addr.Y];
			}
		}

		public HtmlTable Table
		{
			get { return mTable; }
		}
	}
}
