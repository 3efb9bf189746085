using System;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataDictionary;
using FendaVan.WebPluginFramework.Security;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 板块用户授权
    /// </summary>
    [Serializable]
    [KeyField("DomainUser_ID")]
    [LogicName("板块用户授权")]
    [BOClass]
    [DBIndexType("IDX_B3Frameworks_DomainUserRole_Clustered", IndexType.Clustered)]
    [DBIndex("IDX_B3Frameworks_DomainUserRole_Clustered", "DomainUser_ID", false, 0)]
    [DFClass]
    public class DomainUserRole : RoleBase
    {
        /// <summary>
        /// 对应的用户ID
        /// </summary>
        public long DomainUser_ID { get; set; }
    }
}
