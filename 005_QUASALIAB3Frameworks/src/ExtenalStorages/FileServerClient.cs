/*
 * Sends attachments to a remote storage service over WCF. Each call reads FileServerConfig afresh
 * and builds a StorageServiceClient on a streamed NetTcpBinding with SecurityMode.None, pointed at
 * the configured ServiceUrl. It then uploads or deletes, passing the configured username and
 * password.
 */
using System;
using Forks.Utils;
using System.IO;
using ClientTest.ServiceReference1;
using System.ServiceModel;

namespace QUASALIA.B3Frameworks.ExtenalStorages
{
    public class FileServerClient
    {
        public string Upload(Guid attachmentID, string filename, Stream stream)
        {
            FileServerConfig config = new FileServerConfig ();
            var client = CreateServiceClient(config);
            // Returns the storage path that the service reports, which FileServerStorageAdapter
            // keeps as the attachment's ExternalKey.
            return client.Upload(attachmentID, filename, config.Password.Value, config.Username.Value, stream);                
        }

        private static StorageServiceClient CreateServiceClient(FileServerConfig config)
        {
            // Streamed transfer mode lets the upload body be sent from the Stream argument instead
            // of being buffered whole into a message first.
            var binding=new NetTcpBinding
            {
                Security = { Mode =  SecurityMode.None },
                TransferMode = TransferMode.Streamed
            };

            var client = new StorageServiceClient(binding, new EndpointAddress(config.ServiceUrl));
            return client;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="attachmentID">附件ID</param>
        /// <param name="externalKey">相对路径</param>
        internal void Delete(Guid attachmentID, string externalKey)
        {
            FileServerConfig config = new FileServerConfig();
            var client = CreateServiceClient(config);
            client.Delete(config.Username.Value, config.Password.Value, attachmentID, externalKey);
        }
    }
}
