using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 提醒消息
    /// </summary>
    [Serializable]
    [DmoTypeID(128, 8)]
    [BOClass(Exclude = true)]
    [DFClass]
    [LogicName("提醒消息")]
    public class RemindUserMessage : CommonUserMessage
    {
    }
}
