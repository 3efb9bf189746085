/*
 * Master data scoped to a domain, carrying a Domain_ID whose database column does not allow null;
 * the constant holds that property's name for name-based lookups.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public class DomainBaseInfo : BaseInfo, IWithinDomain
    {
        public const string Domain_IDProperty = "Domain_ID";

        #region IWithinDomain 成员

        /// <summary>
        /// 板块
        /// </summary>
        [DbColumn(AllowNull=false)]
        [LogicName("板块ID")]
        public long? Domain_ID { get; set; }

        #endregion
    }
}
