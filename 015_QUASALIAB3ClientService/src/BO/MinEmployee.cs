using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 员工基础档案对象（专用于用户登录身份验证）
    /// </summary>
    [Serializable]
    [LogicName("")]
    [MapToTable("B3Frameworks_Employee")]
    [BOClass(Exclude = true)]
    public class MinEmployee
    {
        /// <summary>
        /// 账套Id
        /// </summary>
        public long Domain_ID { get; set; }

        /// <summary>
        /// 人员Id
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Spell { get; set; }

        /// <summary>
        /// 编码(编号)
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 是否停用
        /// </summary>
        public bool Stopped { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime { get; set; }

    }
}
