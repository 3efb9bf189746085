using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 基础信息
    /// </summary>
    [KeyField("ID")]
    [BOClass]
    [Serializable]
    public abstract class BaseInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 名称 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 缩写码
        /// </summary>
        public string Spell { get; set; }
    }
}
