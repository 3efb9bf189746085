/*
 * Persisted remote-assistance record with a string ID, a user ID, creation and expiry times and a
 * remark.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem.BO
{
    [Forks.EnterpriseServices.DataForm.DFClass]
    [FendaVan.WebPluginFramework.BOClass]
    [LogicName("远程协助")]
    [KeyField("ID", KeyGenType.Client)]
    [Serializable]
    public class RemoteAssistance
    {
        [DbColumn(AllowNull = false)]
        public string ID { get; set; }
        public long User_ID { get; set; }
        [LogicName("创建时间")]
        public DateTime CreateTime { get; set; }
        [LogicName("过期时间")]
        public DateTime ExpiredTime { get; set; }
        [LogicName("备注")]
        public string Remark { get; set; }
        /// <summary>
        /// User_Name is filled by joining User_ID to WpfUser's ID and reading that user's Name.
        /// </summary>
        [Join("User_ID", "ID")]
        [LogicName("用户名")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string User_Name { get; set; }
    }
}
