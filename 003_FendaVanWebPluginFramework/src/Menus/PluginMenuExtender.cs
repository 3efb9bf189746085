/*
 * Grafts plugin-declared entries onto a PluginMenu tree. Extend filters out incomplete
 * definitions. AddToRootMenu works out the URL and roles. findParentMenu walks or builds the
 * slash-separated path down to the parent that gets the new leaf. The leaf uses Url directly or,
 * when Url is empty, a global menu resource's URL with a BillFlowState parameter added.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.Menus {
	public sealed class PluginMenuExtender {
		string mTitle;
		string mRoles;
		string mUrl;
		string mMenuAndFlowState;

		public string Title {
			get {
				return this.mTitle;
			}
			set {
				this.mTitle = value;
			}
		}

		public string Roles {
			get {
				return this.mRoles;
			}
			set {
				this.mRoles = value;
			}
		}

		public string Url {
			get {
				return this.mUrl;
			}
			set {
				this.mUrl = value;
			}
		}

		public string MenuAndFlowState {
			get {
				return this.mMenuAndFlowState;
			}
			set {
				this.mMenuAndFlowState = value;
			}
		}

		/// <summary>
		/// An entry needs a Title plus either Url or MenuAndFlowState; otherwise it is skipped
		/// without error.
		/// </summary>
		internal void Extend(FendaVan.WebPluginFramework.Plugins.PluginMenu rootMenu) {
			if (string.IsNullOrEmpty(Title) || (string.IsNullOrEmpty(Url) && string.IsNullOrEmpty(MenuAndFlowState)))
				return;
			AddToRootMenu(rootMenu, this);
		}

		static void AddToRootMenu(FendaVan.WebPluginFramework.Plugins.PluginMenu rootMenu, PluginMenuExtender extender) {
			// Title is a path: "A/B/C" gives names [A, B, C], so C becomes the leaf title and A
			// and B its parents; empty segments from doubled slashes are dropped.
			string[] names = extender.Title.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			FendaVan.WebPluginFramework.Plugins.PluginMenu extendParentMenu = findParentMenu(rootMenu, names);
			if (extendParentMenu == null)
				return;
			var url = extender.Url;
			IList<string> roles = new List<string>();
			if (!string.IsNullOrEmpty(extender.Roles))
				roles = extender.Roles.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			// A non-empty Url wins, so MenuAndFlowState is read only when Url is empty. It must
			// split into exactly two parts, and the resource's roles apply only when Roles gave
			// none.
			if (string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(extender.MenuAndFlowState)) {
				// 形如：菜单名|下拉列表值（如：应收应付:直接调拨单|待入库）
				string[] str = extender.MenuAndFlowState.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				if (str.Length != 2)
					throw new Exception(
						string.Format("扩展菜单MenuAndFlowState定义错误:{0}", extender.MenuAndFlowState));
				var menuResName = str[0];
				if (!PluginManager.Current.GlobalMenuResources.ContainsKey(menuResName))
					throw new Exception(
						string.Format("扩展菜单MenuAndFlowState定义错误:{0}，菜单资源不存在", extender.MenuAndFlowState));
				var res = PluginManager.Current.GlobalMenuResources[str[0]];
				url = res.Url;
				url = FendaVan.WebControls2.AspUtil.AddParamToUrl(url, "BillFlowState", System.Web.HttpUtility.UrlEncode(str[1]));
				if (roles.Count == 0){
					roles = res.Roles;
				}
			}
			var extendMenu = new FendaVan.WebPluginFramework.Plugins.PluginMenu(names[names.Length - 1], url, roles, false);
			extendParentMenu.Children.Add(extendMenu);
		}

		/// <summary>
		/// Walks every name but the last, reusing a child with the same title or appending a new
		/// grouping menu with no URL. A matched child that has a URL yields null, so nothing is
		/// nested under a leaf; a single name returns the root itself.
		/// </summary>
		static FendaVan.WebPluginFramework.Plugins.PluginMenu findParentMenu(FendaVan.WebPluginFramework.Plugins.PluginMenu menu, string[] names) {
			if (names.Length == 1)
				return menu;
			FendaVan.WebPluginFramework.Plugins.PluginMenu curMenu = menu;
			for (var i = 0; i < names.Length - 1; i++) {
				var name = names[i];
				FendaVan.WebPluginFramework.Plugins.PluginMenu existMenu = null;
				foreach (var child in curMenu.Children) {
					if (child.Title == name) {
						existMenu = child;
						break;
					}
				}
				if (existMenu != null) {
					curMenu = existMenu;
					if (!string.IsNullOrEmpty(curMenu.Url))
						return null;
				}
				else {
					var extendMenu = new FendaVan.WebPluginFramework.Plugins.PluginMenu(name, string.Empty, new List<string>(), false);
					curMenu.Children.Add(extendMenu);
					curMenu = extendMenu;
				}
			}
			return curMenu;
		}
	}
}
