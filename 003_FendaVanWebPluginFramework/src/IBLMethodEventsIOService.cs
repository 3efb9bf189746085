/*
 * Service contract to read, store and reset the script attached to a business-method event.
 */
using System.ServiceModel;

namespace FendaVan.WebPluginFramework
{
    public interface IBLMethodEventsIOService
    {
        string Get(string method);
        void Put(string puglin, string blInterface, string methodName,
            string method, string script);
        void Reset(string method);
    }
}
