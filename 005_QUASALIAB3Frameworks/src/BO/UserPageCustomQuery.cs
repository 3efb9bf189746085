using System;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.Utils;
using System.Web;
using Forks.Json;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataDictionary;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>用户自定义查询</summary>
    [Serializable]
    [DBIndex("B3Frameworks_UserPageCustomQuery_Clustered", "User_ID", IsClustered = false, SortOrder = 0)]
    [DBIndex("B3Frameworks_UserPageCustomQuery_Clustered", "Url", IsClustered = false, SortOrder = 1)]
    [DBIndexType("B3Frameworks_UserPageCustomQuery_Clustered", IndexType.UniqueIndex)]
    public class UserPageCustomQuery : TreeBaseInfo {

        /// <summary>网页URL</summary>
        [DbColumn(AllowNull = false, Length = 1000)]
        public string Url { get; set; }

        /// <summary>用户ID</summary>
        public long User_ID { get; set; }

        /// <summary>个性配置内容</summary>
        [DbColumn(AllowNull = false, DbType = SqlDbType.NText)]
        public string Json { get; set; }

        /// <summary>是否为默认查询</summary>
        public bool Default { get; set; }

        /// <summary>分组</summary>
        [Join("ParentID", "ID")]
        [ReferenceTo(typeof(UserPageCustomQuery), "Name")]
        public override string ParentName { get; set; }
    }
}
