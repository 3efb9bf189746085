using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 作业小组
    /// </summary>
    [Serializable]
    public class WorkUnit : BaseInfo
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
    }

}
