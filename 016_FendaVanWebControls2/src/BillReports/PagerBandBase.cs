using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.BillReports {
	///<summary>页脚的带区</summary>
	public abstract class PagerBandBase : Band {
	}
}
