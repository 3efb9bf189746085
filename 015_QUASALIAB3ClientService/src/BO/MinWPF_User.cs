using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 用户对象
    /// </summary>
    [Serializable]
    [LogicName("")]//因为映射了表名，因此不需要逻辑类名
    [MapToTable("WPF_User")]
    [BOClass(Exclude = true)]
    public class MinWPF_User
    {
        /// <summary>
        /// 人员Id
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 人员名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 密码校验码
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.Binary, Length = 16)]
        public byte[] Password { get; set; }

        /// <summary>
        /// 角色模式
        /// </summary>
        public string RoleSchema { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool Stopped { get; set; }

    }
}
