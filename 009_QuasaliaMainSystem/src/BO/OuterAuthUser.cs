/*
 * Maps an external source's username to a local username. Source and ForeignUsername form the key,
 * so each external name has one local user per source, and all three columns are non-null.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem.BO
{
    [Forks.EnterpriseServices.DataForm.DFClass]
    [BOClass]
    [KeyField("Source")]
    [KeyField("ForeignUsername")]
    [Serializable]
    public class OuterAuthUser
    {
        [DbColumn(AllowNull=false)]
        [LogicName("本地用户名")]
        public string LocalUsername { get; set; }
        [LogicName("外部用户名")]
        [DbColumn(AllowNull=false)]
        public string ForeignUsername { get; set; }
        [LogicName("验证方式")]
        [DbColumn(AllowNull = false)]
        public string Source { get; set; }
    }
}
