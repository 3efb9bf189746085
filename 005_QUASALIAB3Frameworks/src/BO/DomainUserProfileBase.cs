/*
 * Abstract base for per-user profile objects, keyed by ID; subclasses add the actual settings.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 用户个性设置基类
    /// </summary>
    [Serializable]
    [KeyField("ID")]
    [DFClass]
    [BOClass]
    public abstract class DomainUserProfileBase
    {
        public long ID { get; set; }

        /// <summary>
        /// Protected, so instances exist only through subclasses.
        /// </summary>
        protected DomainUserProfileBase()
        {
        }
    }
}
