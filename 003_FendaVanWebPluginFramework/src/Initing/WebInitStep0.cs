using FendaVan.WebPluginFramework;
using Forks.Utils;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.WebPluginFramework.Initing
{
}
