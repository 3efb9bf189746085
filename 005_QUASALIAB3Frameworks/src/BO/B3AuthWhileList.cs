using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using System;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// B3框架的登录验证白名单
    /// </summary>
    [DFClass]
    [LogicName("登录验证白名单")]
    [BOClass]
    [KeyField("User_ID")]
    [Serializable]
    public class B3AuthWhileList
    {
        /// <summary>
        /// 用户标识
        /// </summary>
        public long User_ID { get; set; }

        /// <summary>
        /// 创建人标识
        /// </summary>
        public long CreateUser_ID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [LogicName("创建时间")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        [LogicName("用户名")]
        [ReferenceTo(typeof(WpfUser) , "Name")]
        [Join("User_ID" , "ID")]
        public string User_Name { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [LogicName("创建人")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        [Join("CreateUser_ID", "ID")]
        public string CreateUser_Name { get; set; }
    }
}
