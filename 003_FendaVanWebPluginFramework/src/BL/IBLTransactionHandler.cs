using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.BL
{
}
