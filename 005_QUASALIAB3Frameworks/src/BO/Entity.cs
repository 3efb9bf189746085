/*
 * Abstract base for stored entities, adding a row version, lock state, a remark, creation and
 * modification times, and a print count.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("实体对象")]
    public abstract class Entity : Base
    {
        public const string CreateTimeProperty = "CreateTime";
        
        /// <summary>
        /// Both times start at BLContext.Now when the object is constructed, so a new object has
        /// them set even before it is saved.
        /// </summary>
        public Entity()
        {
            CreateTime = BLContext.Now;
            ModifyTime = BLContext.Now;
        }

        /// <summary>
        /// Marked with RowVersion for the data layer's row versioning.
        /// </summary>
        [LogicName("更新版本"), RowVersion]
        public int RowVersion { get; set; }

        /// <summary>
        /// Lock flag shown as 是/否 in data forms, with LockReason holding the reason for the lock.
        /// </summary>
        [LogicName("锁定"), DFBoolDisplayFormatter("是", "否")]
        public bool IsLocked { get; set; }

        [LogicName("锁定原因")]
        public string LockReason { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        [LogicName("摘要"), DbColumn(Length = 1000)]
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [LogicName("创建时间"), DbColumn(AllowNull = false)]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [LogicName("修改时间"), DbColumn(AllowNull = false)]
        public DateTime? ModifyTime { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        [LogicName("打印次数"), DbColumn(DefaultValue = 0)]
        public int PrintDegree { get; set; }

    }
}
