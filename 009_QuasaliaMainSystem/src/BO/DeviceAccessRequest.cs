/*
 * Persisted record of a request to access a device. It holds the request time, client address,
 * username, device type and number, an approval flag and a text field, and is keyed by a string
 * RequestID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem.BO
{
    /// <summary>
    /// All three DBIndex attributes share one index name, each naming a different column
    /// (DeviceType, DeviceNumber, Username) with false as the last argument. RequestID is the only
    /// key field, marked KeyGenType.Client and declared non-null.
    /// </summary>
    [Forks.EnterpriseServices.DataForm.DFClass]
    [FendaVan.WebPluginFramework.BOClass]
    [LogicName("设备访问申请")]
    [DBIndex("IDX_MainSystem_DeviceAccessRequest", "DeviceType", false)]
    [DBIndex("IDX_MainSystem_DeviceAccessRequest", "DeviceNumber", false)]
    [DBIndex("IDX_MainSystem_DeviceAccessRequest", "Username", false)]
    [KeyField("RequestID", KeyGenType.Client)]
    [Serializable]
    public class DeviceAccessRequest
    {
        /// <summary>
        /// 申请时间
        /// </summary>
        [LogicName("时间")]
        public DateTime Time { get; set; }
        /// <summary>
        /// 申请号
        /// </summary>
        [LogicName("申请号")]
        [DbColumn(AllowNull = false)]
        public string RequestID { get; set; }
        /// <summary>
        /// 客户端地址
        /// </summary>
        [LogicName("客户端地址")]
        public string ClientIP { get; set; }
        /// <summary>
        ///用户名 
        /// </summary>
        [LogicName("用户名")]
        public string Username { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        [LogicName("设备类型")]
        public string DeviceType { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        [LogicName("设备号")]
        public string DeviceNumber { get; set; }
        /// <summary>
        /// 是否已批准
        /// </summary>
        [LogicName("已审核")]
        public bool Checked { get; set; }
        /// <summary>
        /// 客户端名称
        /// </summary>
        [LogicName("客户端名称")]
        public string Reason { get; set; }
    }
}
