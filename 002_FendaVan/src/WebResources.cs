using System.Web.UI;

// The files that the web layer's pages and controls load by name (TSWebResource.GetUrl), served by TSWebResource.aspx.
[assembly: WebResource("FendaVan.WebPluginFramework.Pages.Tools.PIE.htc", "text/x-component")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.deeptree.css", "text/css")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.deeptree_h5.css", "text/css")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.deeptree.js", "text/javascript")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.deeptree.htc", "text/x-component")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.deeptree.xsl", "text/xml")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.firefox_deeptree.js", "text/javascript")]
[assembly: WebResource("FendaVan.WebPluginFramework.Menus.firefox_deeptree.xsl", "text/xml")]
[assembly: WebResource("FendaVan.WebPluginFramework.Controls.SelectionExtender.js", "text/javascript")]
