/*
 * Business interface for device access requests: loading, checking, accepting and deleting
 * requests, checking in a ticket, and removing a user's device authentication. The
 * BusinessInterface attribute binds it to DeviceAuthenticationBL, and every method turns framework
 * logging off.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Quasalia.MainSystem.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.BL
{
    [BusinessInterface(typeof(DeviceAuthenticationBL))]
    public interface IDeviceAuthenticationBL
    {
        [FendaVan.WebPluginFramework.Log(Disabled=true)]
        DeviceAccessRequest GetRequest(string requestID);
        
        [FendaVan.WebPluginFramework.Log(Disabled=true)]
        void CheckRequest(string requestID);  

        /// <summary>
        /// A device authentication is addressed by device type, device number and user ID taken
        /// together.
        /// </summary>
        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void DeleteAuthentication(string deviceType,string deviceNumber,long userID);

        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        string Checkin(DeviceAccessRequest ticket);

        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void DeleteRequest(string requestID);

        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void AcceptRequest(DeviceAccessRequest request);
    }
}
