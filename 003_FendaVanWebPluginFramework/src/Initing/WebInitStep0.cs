using FendaVan.WebPluginFramework;
using Forks.Utils;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.Data;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Security;
using Lib;

namespace FendaVan.WebPluginFramework.Initing
{
}
