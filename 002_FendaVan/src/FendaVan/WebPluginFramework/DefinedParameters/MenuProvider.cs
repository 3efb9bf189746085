/*
 * Builds one dynamic submenu for each loaded plugin that defines at least one system parameter.
 * Each menu links to the parameter editor with the URL-encoded plugin name as p, and carries the
 * same role name that the online configuration page checks with IsInRole.
 */
using System.Collections.Generic;
using System.Web;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.WebPluginFramework.DefinedParameters
{
	public class MenuProvider : IDynamicMenu
	{
		public IList<PluginMenu> GetSubMenus()
		{
			var menus = new List<PluginMenu>();
			foreach (Plugin plugin in PluginManager.Current.Plugins)
			{
				// Plugins with no defined parameters get no menu, so the editor is never opened
				// for an empty list.
				if(Wpf.ParameterManager.GetParametersByPlugin(plugin).Count == 0) continue;
				menus.Add(CreateMenu(plugin));
			}
			return menus;
		}

        private static PluginMenu CreateMenu(Plugin plugin)
		{
			return new PluginMenu(plugin.DisplayName,
			                      "~/Tools/SystemParameterEditor.aspx?p=" + HttpUtility.UrlEncode(plugin.Name),
			                      new[]{"System.系统维护.系统参数"},
			                      false
				);
		}
	}
}
