/*
 * Two abstract bases that give a type a Domain_ID and so satisfy IWithinDomain: one derives from
 * Base, the other from Entity.
 */
using System;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// Domain_ID is declared as a non-null column here, though the property type itself is
    /// nullable.
    /// </summary>
    [Serializable]
    public abstract class DomainBase:Base, IWithinDomain
    {
        #region Propertys
        /// <summary>
        /// 板块
        /// </summary>
        [DbColumn(AllowNull = false)]
        [LogicName("板块ID")]
        public Int64? Domain_ID { get; set; }
        #endregion
    }
    public abstract class DomainEntity : Entity, IWithinDomain
    {
        #region Propertys
        /// <summary>
        /// 板块
        /// </summary>
        [LogicName("板块ID")]
        public Int64? Domain_ID { get; set; }
        #endregion
    }
}
