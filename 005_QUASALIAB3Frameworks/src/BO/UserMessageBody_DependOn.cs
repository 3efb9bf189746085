/*
 * Associates a UserMessageBody with a required DependOn string, storing one row per pair under its
 * own identity ID.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataDictionary;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// The clustered index is on DependOn, so rows that share a DependOn value are stored together
    /// for lookups by that value.
    /// </summary>
    [Serializable][KeyField("ID", KeyGenType.Identity)][BOClass][DFClass][DBIndexType("IDX_B3Frameworks_UserMessageBody_DependOn_Clustered", IndexType.Clustered)][DBIndex("IDX_B3Frameworks_UserMessageBody_DependOn_Clustered", "DependOn", false, 0)]
    public class UserMessageBody_DependOn
    {
        /// <summary>
        /// Generated by the database under the Identity key.
        /// </summary>
        public long ID {get;set;}

        /// <summary>
        /// UserMessageBody_DependOnרë<see cref="UserMessageBody_ID"/>
        /// </summary>
        public long UserMessageBody_ID {get;set;}

        /// <summary>
        /// UserMessageBody_DependOnרë<see cref="DependOn"/>
        /// </summary>
        [DbColumn(AllowNull=false)]
        public String DependOn {get;set;}
    }
}
