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
    /// 板块用户组角色
    /// </summary>
    [Serializable]
    [KeyField("DomainUserGroup_ID")]
    [LogicName("板块用户组授权")]
    [BOClass]
    [DBIndexType("IDX_B3Frameworks_DomainUserGroupRole_Clustered", IndexType.Clustered)]
    [DBIndex("IDX_B3Frameworks_DomainUserGroupRole_Clustered", "DomainUserGroup_ID", false, 0)]
    [DFClass]
    public class DomainUserGroupRole : RoleBase
    {
        /// <summary>
        /// 对应的用户组ID
        /// </summary>
        public long DomainUserGroup_ID { get; set; }
    }
}
