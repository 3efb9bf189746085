/*
 * Defines the records kept for page debugging: one PageDebugInfo row per captured page request,
 * holding its user, URL, plugin, SQL count and timings, and one PageDebugInfo_Sql child row per
 * SQL statement, linked back through PageDebugInfo_ID.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 记录页面调试信息的DMO
    /// </summary>
    [BOClass]
    [DFClass]
    [KeyField("ID", KeyGenType.Identity)]
    [MapToTable("Wpf_PageDebugInfo")]
    [Serializable]
    public class PageDebugInfo
    {
        public DateTime Time { get; set; }
        public long ID { get; set; }
        public string Username { get; set; }

        [DbColumn(Length = 1000)]
        public string Url { get; set; }

        public string HttpMethod { get; set; }
        public string System { get; set; }
        public string Plugin { get; set; }
        public int SqlCount { get; set; }
        public int SqlTotalTime { get; set; }
        public int PageTotalTime { get; set; }
        public string UserTag { get; set; }

        /// <summary>
        /// Links the parent ID to each child's PageDebugInfo_ID; the collection starts empty rather
        /// than null, so callers can add children straight away.
        /// </summary>
        [Join("ID", "PageDebugInfo_ID")]
        [OneToMany(typeof(PageDebugInfo_Sql), "ID")]
        public PageDebugInfo_SqlCollection Sqls
        {
            get { return mSqls; }
            set { mSqls = value; }
        }

		PageDebugInfo_SqlCollection mSqls = new PageDebugInfo_SqlCollection();
    }

    /// <summary>
    /// 记录页面调试信息的DMO
    /// </summary>
    [BOClass]
    [DFClass]
    [KeyField("ID", KeyGenType.Identity)]
    [MapToTable("Wpf_PageDebugInfo_Sql")]
    [Serializable]
    public class PageDebugInfo_Sql
    {
        public long ID { get; set; }

        public long PageDebugInfo_ID { get; set; }

        /// <summary>
        /// Statement text is limited to a 4000-length column, and the URL above to 1000.
        /// </summary>
        [DbColumn(Length = 4000)]
        public string Sql { get; set; }

        public int SqlTime { get; set; }

        /// <summary>
        /// Column default of 0 for this value.
        /// </summary>
        [DbColumn(DefaultValue = 0)]
        public int ConnectionId { get; set; }
    }

    /// <summary>
    /// 记录页面调试信息的DMO集合
    /// </summary>
    [Serializable]
    public class PageDebugInfo_SqlCollection : DmoCollection<PageDebugInfo_Sql>
    {
    }
}
