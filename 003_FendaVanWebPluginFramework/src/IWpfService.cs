/*
 * WCF service contract that takes a ticket string and either returns a customer service ID or
 * enables a device.
 */
using System.ServiceModel;

namespace FendaVan.WebPluginFramework
{
    [ServiceContract]
    public interface IWpfService
    {
        [OperationContract]
        long GetCustomerServiceID(string ticket);

        [OperationContract]
        bool EnableDevice(string ticket, string deviceID);
    }
}
