/*
 * Flat transfer shape for one record's server, client and B3 IDs plus its creator name, without
 * ClientSyncBase's sync flags and timestamps.
 */
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    public class ClientSyncBaseDto
    {
        /// <summary>
        /// 服务端表ID
        /// </summary>
        public long? Service_ID { get; set; }
        /// <summary>
        /// 本机表ID
        /// </summary>
        public long? Client_ID { get; set; }
        /// <summary>
        /// B3表ID
        /// </summary>
        public long? B3_ID { get; set; }
        public string CreateUserName { get; set; }
    }
}
