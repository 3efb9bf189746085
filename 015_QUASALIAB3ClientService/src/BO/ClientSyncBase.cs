using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 同步基础类，所有需要同步的表需要继承这个表
    /// </summary>
    public class ClientSyncBase : Base
    {
        /// <summary>
        /// 是否同步
        /// </summary>
        public bool IsSynced { get; set; } = false;
        /// <summary>
        /// 本机表ID
        /// </summary>
        public long? Client_ID { get; set; }
        /// <summary>
        /// B3表ID
        /// </summary>
        public long? B3_ID { get; set; }
        /// <summary>
        /// 同步时间，同步到B3后的时间
        /// </summary>
        public DateTime? SyncTime { get; set; }
        /// <summary>
        /// 是否待删除，终端中是标示待删除
        /// </summary>
        public bool WillBeDeleted { get; set; } = false;
        /// <summary>
        /// 是否待更新，终端中是标示待修改
        /// </summary>
        public bool WillBeUpdated { get; set; } = false;
        /// <summary>
        /// 是否已删除，终端中是标示已删除
        /// </summary>
        public bool IsDeleted { get; set; } = false;
        /// <summary>
        /// 删除时间，待删除标示时间
        /// </summary>
        public DateTime? DeleteTime { get; set; }

        /// <summary>
        /// CreateTime defaults to the moment the object is built, not when it is saved, so callers
        /// and loaders must overwrite it to keep another time. The field is protected so subclasses
        /// can set it directly.
        /// </summary>
        protected DateTime mCreateTime = DateTime.Now;
        public DateTime CreateTime { get => mCreateTime; set => mCreateTime = value; }
        /// <summary>
        /// Nothing here fills in the creator name; the caller has to set it.
        /// </summary>
        public string CreateUserName { get; set; }
    }
}
