using System;
using System.IO;
using System.Xml.Serialization;

namespace BO.Utils
{
    /// <summary>
    /// The client config of a floor station, read from ButcherClient.xml beside the program: the plant
    /// server's URL, the local (offline) database and the last user. Connection and Role are set at login.
    /// </summary>
    public class ButcherAppContext
    {
        public static string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ButcherClient.xml");

        private static ButcherAppContext _context;

        public static ButcherAppContext Context
        {
            get
            {
                if (_context == null)
                {
                    _context = File.Exists(ConfigPath) ? XmlUtil.DeserializeFromFile<ButcherAppContext>(ConfigPath) : new ButcherAppContext();
                }
                return _context;
            }
        }

        public UrlConfig UrlConfig { get; set; } = new UrlConfig();

        public UserConfig UserConfig { get; set; } = new UserConfig();

        public void Save()
        {
            XmlUtil.SerializerObjToFile(this, ConfigPath);
        }
    }

    public class UrlConfig
    {
        /// <summary>The plant server's site (its login page and Rest.aspx), e.g. http://127.0.0.1:8089/B2/O/B3ClientService/.</summary>
        public string ServerUrl { get; set; }

        /// <summary>Connection string of the local database (SQLite file).</summary>
        public string OfflineSqlConnection { get; set; }
    }

    public class UserConfig
    {
        public string UserName { get; set; }

        /// <summary>Whether the server answered at login; the stations then fetch lists instead of reading their caches.</summary>
        [XmlIgnore]
        public bool Connection { get; set; }

        [XmlIgnore]
        public string Role { get; set; }

        [XmlIgnore]
        public long? Employee_ID { get; set; }

        [XmlIgnore]
        public string Employee_Name { get; set; }
    }
}
