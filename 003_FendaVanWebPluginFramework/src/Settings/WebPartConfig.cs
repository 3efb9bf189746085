/*
 * Persists one configuration string per user and URL in the WPF_WebPartConfig table. UserID and
 * Url together form the key, so each user has at most one row for a given URL.
 */
using System.Data;
using System.Xml.Serialization;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.Settings
{
    [MapToTable("WPF_WebPartConfig")]
    [KeyField("UserID")]
    [KeyField("Url")]
    [BOClass]
    public class WebPartConfig
    {
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        /// <summary>
        /// Url is capped at 266 varchar characters and Config at 1000, and neither column accepts
        /// null.
        /// </summary>
        [DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 266, AllowNull = false)]
        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }

        [DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 1000, AllowNull = false)]
        public string Config
        {
            get { return mConfig; }
            set { mConfig = value; }
        }

        private long mUserID;
        private string mUrl;
        private string mConfig;
    }
}
