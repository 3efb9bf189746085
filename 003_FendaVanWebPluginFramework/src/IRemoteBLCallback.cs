/*
 * Callback for a remote business call that receives the result DomainSpace on success, or that
 * space together with an Error on failure.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.Messaging;

namespace FendaVan.WebPluginFramework
{
    public interface IRemoteBLCallback
    {
        void OnSuccess(DomainSpace space);
        void OnFail(DomainSpace space, Error error);
    }
}
