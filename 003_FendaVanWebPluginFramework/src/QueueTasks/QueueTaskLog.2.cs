using Forks.Utils;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Lib.Security;

namespace FendaVan.WebPluginFramework.QueueTasks
{
}
