using Forks.Utils;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.QueueTasks
{
}
