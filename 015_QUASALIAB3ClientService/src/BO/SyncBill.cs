using System;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 需要同步的多档单据基
    /// </summary>
    [Serializable]
    public abstract class SyncBill : SyncBase
    {
        /// <summary>
        /// B3ID holds the id of the matching bill on the server and may be null. FinishCreate and
        /// Sync are separate flags, so a bill can be fully created yet still not synced.
        /// </summary>
        protected SyncBill()
        {
        }

        /// <summary>
        /// 服务器上的对应的单据guid
        /// </summary>			
        public virtual Int64? B3ID { get; set; }

        /// <summary>
        /// 创建人名字
        /// </summary>			
        public virtual string Creator { get; set; }

        /// <summary>
        /// 是否已经完成创建状态(在新增时会碰到数据保存不成功的情况)
        /// </summary>			
        public virtual bool FinishCreate { get; set; }

        /// <summary>
        /// 单据是否已经同步到服务器
        /// </summary>			
        public virtual bool Sync { get; set; }

        /// <summary>
        /// 最后保存时间
        /// </summary>			
        public virtual DateTime ModifyTime { get; set; }
    }
}
