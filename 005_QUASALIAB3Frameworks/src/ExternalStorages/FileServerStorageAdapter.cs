/*
 * Stores attachment content on the remote file server. Save uploads the input stream and records
 * the returned path as ExternalKey, and Delete removes the file by ID and that key. The URL
 * getters put the configured access or download prefix in front of ExternalKey.
 * ExternalStorageType is the name StorageCenter registers this adapter under.
 */
using System;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.ExtenalStorages;

namespace QUASALIA.B3Frameworks.ExternalStorages
{
    public partial class FileServerStorageAdapter : IAttachementExternalStorageAdapter
    {
        /// <summary>
        /// One static FileServerClient is shared by every adapter instance; it has no fields, and
        /// each of its calls rereads the configuration.
        /// </summary>
        private static FileServerClient mClient = new FileServerClient();
        public void Save(Attachment attachement)
        {
            attachement.ExternalKey = mClient.Upload(attachement.ID, attachement.FileName, attachement.__InputStream);
        }

        public void Delete(Attachment attachment)
        {
            mClient.Delete(attachment.ID, attachment.ExternalKey);
        }

        public string GetAccessUrl(Attachment attachment)
        {
            FileServerConfig config = new FileServerConfig();
            if (string.IsNullOrEmpty(config.AccessPrefix.Value))
            {
                throw new Exception("未配置文件服务的访问前缀");
            }
            // Plain concatenation: no separator is inserted between the prefix and the key.
            return config.AccessPrefix.Value + attachment.ExternalKey;
        }

        public string GetDownloadUrl(Attachment attachment)
        {
            FileServerConfig config = new FileServerConfig();
            if (string.IsNullOrEmpty(config.DownloadPrefix.Value))
            {
                throw new Exception("未配置文件服务的下载前缀");
            }
            return config.DownloadPrefix.Value + attachment.ExternalKey;
        }

        public bool IsExternal
        {
            get { return true; }
        }

        public string ExternalStorageType
        {
            get { return "FileServer"; }
        }
    }
}
