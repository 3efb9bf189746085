/*
 * A plain record of each alias issue: the group, the number and the time. RegisteAlias writes one
 * per registration and reads the last 24 hours of them to avoid handing out a number again too
 * soon.
 */
using System;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem
{
    /// <summary>
    /// Clustering on Time keeps the recent-time range query in RegisteAlias reading adjacent rows.
    /// </summary>
    [DBIndexType("IDX_MainSystem_CycledIntAliasHistory_Clustered", IndexType.Clustered)]
    [DBIndex("IDX_MainSystem_CycledIntAliasHistory_Clustered", "Time", false)]
    [BOClass]
    public class CycledIntAliasHistory
    {
        public string GroupName { get; set; }

        public int Alias { get; set; }

        public DateTime Time { get; set; }
    }
}
