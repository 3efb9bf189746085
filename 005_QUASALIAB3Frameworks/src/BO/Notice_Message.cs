/*
 * Stores one user's copy of a notice together with a read flag, indexed by User_ID and separately
 * by Notice_ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>消息中心系统消息</summary>
    [Serializable]
    [DBIndex("IDX_B3Frameworks_Notice_Message_Clustered", "User_ID")]
    public class Notice_Message : Base {
        /// <summary>
        /// Its value must match the name of the Read property below wherever that property is
        /// referred to by string.
        /// </summary>
        public const string ReadProperty = "Read";

        /// <summary>公告ID</summary>
        [DbColumn(Index = IndexType.NonClusteredIndex)]
        public long Notice_ID { get; set; }

        /// <summary>用户ID</summary>
        public long User_ID { get; set; }

        /// <summary>是否已读</summary>
        public bool Read { get; set; }
    }
}
