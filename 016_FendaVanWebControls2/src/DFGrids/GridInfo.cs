/*
 * Defines a control that reports a row count. GridInfoBase turns off view state and requires a
 * RowRange. GridInfo builds that range from TotalRows and renders the count in a span reading
 * '共N条记录'.
 */
namespace FendaVan.WebControls2.DFGrids
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Forks.EnterpriseServices.DataForm;

	public abstract class GridInfoBase : Control
	{
		protected GridInfoBase()
		{
			EnableViewState = false;
		}

        public abstract Range RowRange { get; }
	}
	public class GridInfo : GridInfoBase
	{
		private int mTotalRows;
		public GridInfo(int totalRows)
		{
			mTotalRows = totalRows;
		}
		public int TotalRows { get { return mTotalRows; } }
		public override Range RowRange { get { return new Range(0,TotalRows); } }
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			Controls.Add(new LiteralControl("<span>"+"共"+TotalRows+ "条记录" + "</span>"));
		}
	}
}
