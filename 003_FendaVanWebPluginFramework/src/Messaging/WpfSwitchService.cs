/*
 * Supplies queue send services: each call builds a new WpfQueueSendService for the given alias,
 * with nothing cached between calls.
 */
using Forks.EnterpriseServices.Messaging;
using Forks.Utils;
namespace FendaVan.WebPluginFramework.Messaging
{
    ///<summary>Wpf框架队列收发服务的实现。</summary>
    sealed class WpfSwitchService : ISwitchService
    {

        #region ISwitchService 成员

        public IQueueSendService GetQueueSendService(string alias)
        {
            return new WpfQueueSendService(alias);
        }

        #endregion
    }
}
