using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Data;
using System.Web.Script.Serialization;

namespace FendaVan.WebPluginFramework.QUASALIAClients
{
	/// <summary>
	/// BWP服务密钥
	/// </summary>
    [BOClass]
    [DFClass]
    [KeyField("Url")]
    [KeyField("Username")]
    [LogicName("BWP服务密钥")]
    public class QUASALIAServiceTicket
    {
        /// <summary>
        /// 名称(唯一)
        /// </summary>
        [DbColumn(AllowNull = false, Unique = true)]
        [LogicName("名称")]
        public string Name { get; set; }

        /// <summary>
        /// 登录服务地址
        /// </summary>
        [LogicName("服务地址")]
        [DbColumn(AllowNull = false, Length = 100)]
        public string Url { get; set; }

        /// <summary>
        /// 请求ID
        /// </summary>
        [LogicName("请求ID")]
        [DbColumn(AllowNull = false, Unique = true)]
        public string RequestID { get; set; }

        /// <summary>
        /// 授权验证密钥
        /// </summary>
        [LogicName("密钥")]
        public string Ticket { get; set; }

        /// <summary>
        /// 用户账号
        /// </summary>
        [DbColumn(AllowNull = false)]
        [LogicName("用户名")]
        public string Username { get; set; }

        /// <summary>
        /// 是否获得授权
        /// </summary>
        [LogicName("状态")]
        [DbColumn(DefaultValue = false)]
        [DFBoolDisplayFormatter("已得到授权", "未得到授权")]
        public bool Success { get; set; }

        /// <summary>
        /// 申请用途
        /// </summary>
        [LogicName("申请名称")]
        public string Reason { get; set; }
    }
}
