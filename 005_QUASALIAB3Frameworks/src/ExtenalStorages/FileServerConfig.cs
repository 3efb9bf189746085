/*
 * Holds the file storage server settings as five string config references, each starting from an
 * empty default. The constructor calls ConfigurationUtil.Fill, so each new instance is filled from
 * configuration. FileServerClient reads ServiceUrl, Username and Password from it.
 * FileServerStorageAdapter reads AccessPrefix and DownloadPrefix to build URLs and creates a new
 * instance on every call.
 */
using Forks.Utils.Configuration;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.ExtenalStorages
{
    [ConfigurationEnabled]
    public class FileServerConfig
    {
        /// <summary>
        /// If this stays empty, FileServerStorageAdapter.GetAccessUrl throws; an empty
        /// DownloadPrefix makes GetDownloadUrl throw in the same way.
        /// </summary>
        private StringConfigRef mAccessPrefix = new StringConfigRef("");
        private StringConfigRef mDownloadPrefix = new StringConfigRef("");
        private StringConfigRef mServiceUrl = new StringConfigRef("");
        private StringConfigRef mUsername = new StringConfigRef("");
        private StringConfigRef mPassword = new StringConfigRef("");

        public FileServerConfig()
        {
            ConfigurationUtil.Fill(this);
        }

        /// <summary>
        /// 文件存储服务器/访问地址前缀
        /// </summary>
        [LogicName("文件存储服务器/访问地址前缀")]
        public StringConfigRef AccessPrefix
        {
            get { return mAccessPrefix; }
            set { mAccessPrefix = value; }
        }

        /// <summary>
        /// 文件存储服务器/下载地址前缀
        /// </summary>
        [LogicName("文件存储服务器/下载地址前缀")]
        public StringConfigRef DownloadPrefix
        {
            get { return mDownloadPrefix; }
            set { mDownloadPrefix = value; }
        }

        /// <summary>
        /// 文件存储服务器/服务地址
        /// </summary>
        [LogicName("文件存储服务器/服务地址")]
        public StringConfigRef ServiceUrl
        {
            get { return mServiceUrl; }
            set { mServiceUrl = value; }
        }

        /// <summary>
        /// 文件存储服务器/用户名
        /// </summary>
        [LogicName("文件存储服务器/用户名")]
        public StringConfigRef Username
        {
            get { return mUsername; }
            set { mUsername = value; }
        }

        /// <summary>
        /// 文件存储服务器/密码
        /// </summary>
        [LogicName("文件存储服务器/密码")]
        public StringConfigRef Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
    }
}
