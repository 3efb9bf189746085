namespace FendaVan.WebPluginFramework.License
{
}
