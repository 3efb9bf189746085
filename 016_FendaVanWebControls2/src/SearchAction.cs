/*
 * Server action captioned 查询. It resets the browse grid to its first page, builds a fresh query
 * from the query container and rebinds the grid, so a smaller result never leaves the grid on a
 * page past its end.
 */
namespace FendaVan.WebControls2
{
	using System.Web.UI;
	using Forks.EnterpriseServices.DataForm;
	using System;

	/// <summary>
	/// 查询动作
	/// </summary>
	public class SearchAction : ServerAction{
		private readonly QueryContainer qc;
		private readonly DFBrowseGrid dg;
        public SearchAction(QueryContainer qc,DFBrowseGrid dg) : base("查询"){
			this.qc = qc;
			this.dg = dg;
		}

		public override void Execute(object sender, System.EventArgs e){
			dg.CurrentPageIndex = 0;
			dg.Query = qc.Build();
			dg.DataBind();
		}
	}
}
