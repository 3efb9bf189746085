/*
 * Declares a user group within a domain, whose required RoleSchema string is shown through its
 * display formatter.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 板块用户组
    /// </summary>
    [Serializable]
    [LogicName("板块用户组")]
    [BOClass]
    public class DomainUserGroup : DomainBaseInfo
    {
        #region Propertys
        [RoleSchemaDisplayFormater]
        [DbColumn(AllowNull = false)]
        [DFPrompt("用户类型")]
        public String RoleSchema { get; set; }
        #endregion
    }
}
