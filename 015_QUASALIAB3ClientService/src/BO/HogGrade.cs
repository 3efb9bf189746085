using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 生猪等级
    /// </summary>
    [Serializable]
    public class HogGrade : BaseInfo
    {

    }
}
