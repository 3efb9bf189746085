/*
 * Builds the portal home page as a two-row table. The top cell holds a vertical panel: first a red
 * licence-expiry notice, when one is set, then the control of each registered centre part in Grade
 * order. The bottom cell holds a fixed service-line footer. On the first request, but not on
 * postbacks, each part in the same order gets DataBind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using Forks.Utils.Data;
using Forks.EnterpriseServices.DFXaml2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebControls2;
using System.Windows;
using FendaVan.WebPluginFramework.Messages;

namespace FendaVan.Web.Pages
{
	/// <summary>
	/// 门户中心界面
	/// </summary>
	public class Center : ServerPage
	{
		protected override void InitForm(HtmlForm form)
		{
			form.Controls.Add(new LiteralControl("<table width=\"100%\" height=\"90%\"><tr><td align=\"left\" valign=\"top\">"));

			VLayoutPanel vpanel = new VLayoutPanel();
			form.Controls.Add(vpanel);
			// The notice is added only when ExpiredInfo is non-empty. Its text is placed into the
			// HTML as-is.
			if (!string.IsNullOrEmpty(WebPluginFramework.License.LicenseMan.FolderControl.ExpiredInfo))
			{
				vpanel.Add(new LiteralControl(string.Format("<font color='red' size='8'>{0}</font>", WebPluginFramework.License.LicenseMan.FolderControl.ExpiredInfo)));
			}

			foreach (var part in CenterPortal.SortedParts)
			{
				var control = part.CreateControl();
				// A part can return null from CreateControl so that it shows nothing. It is still
				// data-bound in OnLoad.
				if (control != null)
				{
					vpanel.Add(control);
				}
			}

			form.Controls.Add(new LiteralControl("</td></tr><tr height=\"*\">\r\n\t\t\t\t<td align=\"center\" valign=\"bottom\">\r\n\t\t\t\t\t<FONT face=\"黑体\" size=\"4\">服务热线:(010)55501234 投诉电话:13800000000</FONT>\r\n\t\t\t\t</td>\r\n\t\t\t</tr></table>"));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!this.IsPostBack)
			{
				foreach (var part in CenterPortal.SortedParts)
				{
					part.DataBind();
				}
			}
		}
	}
}
