using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO.BO
{
    /// <summary>A row of the local database that SyncToServerBase pushes to the server.</summary>
    [KeyField("ID", KeyGenType.Identity)]
    public abstract class LocalSyncBase
    {
        public long ID { get; set; }

        public DateTime CreateTime { get; set; }

        /// <summary>The row's ID on the server, once inserted there.</summary>
        public long? Service_ID { get; set; }

        public bool IsSynced { get; set; }

        public bool WillBeDeleted { get; set; }

        public abstract string GetDtoJson();
    }
}
