using Forks.Utils;

namespace FendaVan.WebPluginFramework.ViewClientPlugins
{
}
