using System;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.Utils;
using System.Web;
using Forks.Json;
using System.Web.Caching;
using System.Security.Cryptography;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>通用页面配置</summary>
    [Serializable]
    [BOClass]
    [KeyField("Url", KeyGenType.None)]
    [KeyField("User_ID", KeyGenType.None)]
    public abstract class UserPageConfigBase {

        /// <summary>网页URL</summary>
        [DbColumn(AllowNull = false, Length = 1000, DefaultValue = "")]
        public string Url { get; set; }

        /// <summary>用户ID</summary>
        public long User_ID { get; set; }

        /// <summary>个性配置内容</summary>
        [DbColumn(AllowNull = false, DbType = SqlDbType.NText, DefaultValue = "")]
        public string Json { get; set; }
    }

    /// <summary>页面布局配置</summary>
    [Serializable]
    public class UserPageLayout : UserPageConfigBase {
    }
}
