/*
 * Mobile start page. It gathers into one menu tree the global mobile menu resources whose features
 * are enabled and whose roles include the current user. The tree is drawn as indented lines, with
 * branches as plain labels and leaves as links. Below the menu, a drop-down lists the mobile start
 * page of every other subsystem and goes there when the selection changes.
 */
using System;
using System.Web;
using System.Web.UI;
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

namespace FendaVan.Web.Pages.Mobile
{
	class Default : MobileServerPage
	{
		DropDownList otherSystems;

		protected override void InitForm()
		{
			var root = new DesignMenuRoot();
			foreach (var res in PluginManager.Current.GlobalMobileMenuResources)
			{
				if (!FeatureUtil.FeaturesEnabled(res.Value.Features))
				{
					continue;
				}
				if (!WpfUser.IsInRoles (this.User, res.Value.Roles))
				{
					continue;
				}
				root.AddFromMenuResource(res.Value);
			}

			var menuPanel = new Panel();
			Form.EAdd(menuPanel);
			// Top-level items start at depth 0, with no indentation.
			foreach (var menu in root.Childs)
			{
				AddMenu(menuPanel, menu, 0);
			}

			Panel goSubSystemPanel = new Panel() { HorizontalAlign = HorizontalAlign.Right };
			Form.EAdd(goSubSystemPanel);
			goSubSystemPanel.EAdd(new LiteralControl("前往"));
			otherSystems = new DropDownList();
			// The first item has an empty value and serves as the prompt.
			otherSystems.Items.Add(new ListItem("其它系统", ""));
			goSubSystemPanel.EAdd(otherSystems);
			foreach (var kvp in SystemNames.Current)
			{
				// The current subsystem is left out of the list.
				if (kvp.Key == Wpf.SubSystem)
				{
					continue;
				}
				otherSystems.Items.Add(new ListItem(kvp.Value, WpfPageUrl.ToGlobal("~" + kvp.Key + "/Mobile/Default.aspx")));
			}
			// Navigation happens in the browser: the selected option's value is the target URL.
			otherSystems.Attributes["onchange"] = "location.href = this.options[this.options.selectedIndex].value;";
		}



		void AddMenu(Panel menuPanel, DesignMenu menu, int depth)
		{
			if (menu.Childs.Count == 0)
			{
				// A leaf finds its URL by its Identity in the same resource set that was used to
				// build the tree.
				var url = PluginManager.Current.GlobalMobileMenuResources[menu.Identity].Url;
				// A relative path such as "Orders/List.aspx" becomes "~/Orders/List.aspx". Paths
				// that start with ~ or / are kept as they are.
				if (!url.StartsWith("~") && !url.StartsWith("/"))
				{
					url = "~/" + url;
				}
				url = WpfPageUrl.ToGlobal(url.AddTimeStampToUrl());
				AddMenu(menuPanel, menu.Name, url, depth);
			}
			else
			{
				AddMenu(menuPanel, menu.Name, string.Empty, depth);
				foreach (var child in menu.Childs)
				{
					AddMenu(menuPanel, child, depth + 1);
				}
			}
		}
		void AddMenu(Panel menuPanel, string name, string url, int depth)
		{
			menuPanel.Controls.Add(new LiteralControl("<div>"));
			// Each depth level adds four non-breaking spaces, so depth 2 indents by eight.
			for (int i = depth; i > 0; i--)
			{
				menuPanel.Controls.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;"));
			}
			// An empty URL marks a branch, which is drawn as a label instead of a link.
			if (string.IsNullOrEmpty(url))
			{
				menuPanel.Controls.Add(new Label() { Text = name });
			}
			else
			{
				menuPanel.Controls.Add(new HyperLink() { Text = name, NavigateUrl = url });
			}

			menuPanel.Controls.Add(new LiteralControl("</div>"));
		}
	}
}
